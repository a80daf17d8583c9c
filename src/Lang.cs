/// <summary>
/// The languages a Localization object has children for.
/// </summary>
public enum Lang
{
    En,
    Ru
}
