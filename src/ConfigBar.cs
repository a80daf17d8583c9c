/*
 * Each value is scaled as a percentage of the bar's current width; the max mark is moved, while
 * the current and next fills are resized.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Draws a 0-100 stat bar; values are percentages of the bar width, read when each mark is drawn.
/// </summary>
public class ConfigBar: MonoBehaviour {

  public int maxValue;
  public int curValue;
  public int nxtValue;
  public Image maxValueImg;
  public Image curValueImg;
  public Image nxtValueImg;
  float width { get { return GetComponent<RectTransform>().sizeDelta.x; } }

  public void SetMaxValue(int value) {
    maxValue = value;
    // For example, a width of 200 and a value of 75 give x = 150; values above 100 reach past the
    // bar's end.
    float markPos = width * maxValue * 0.01f;
    Vector3 pos = maxValueImg.gameObject.GetComponent<RectTransform>().anchoredPosition;
    pos.x = markPos;
    maxValueImg.gameObject.GetComponent<RectTransform>().anchoredPosition = pos;
    }

  public void SetCurValue(int value) {
    curValue = value;
    float markPos = width * curValue * 0.01f;
    // sizeDelta is a Vector2, so the implicit conversion to Vector3 and back changes only x and
    // keeps the fill's height.
    Vector3 pos = curValueImg.gameObject.GetComponent<RectTransform>().sizeDelta;
    pos.x = markPos;
    curValueImg.gameObject.GetComponent<RectTransform>().sizeDelta = pos;
    }

  public void SetNxtValue(int value) {
    nxtValue = value;
    float markPos = width * nxtValue * 0.01f;
    // Uses the same sizing as the current fill, for the next-level preview.
    Vector3 pos = nxtValueImg.gameObject.GetComponent<RectTransform>().sizeDelta;
    pos.x = markPos;
    nxtValueImg.gameObject.GetComponent<RectTransform>().sizeDelta = pos;
    }
  }
