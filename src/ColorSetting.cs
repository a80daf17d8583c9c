/*
 * Holds the car's palette, tints the palette buttons, and paints the car body and installed tuning
 * parts. SetColor stores the picked color in carColor. PaintCar then recolors the body, and
 * through PaintDetail each tuning part repaints itself from that same field.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorSetting: MonoBehaviour {

  public Color carColor;
  public int startColorNum;
  public Transform[] colorableParts;
  public Color[] carColors;
  public Transform[] colorBtns;
  [Range(0f, 1f)] public float btnOpacity;

  void PaintCar() {
    foreach (Transform part in colorableParts) {
      // Only untextured renderers take the tint, so textured parts keep their look.
      if (part.GetComponent<Renderer>() && part.GetComponent<Renderer>().material.mainTexture == null) {
        part.GetComponent<Renderer>().material.SetColor("_Color", carColor);
        }
      }
    PaintDetail(); // paint tune details
    }

  public void SetColorButtons() {
    for (int i = 0; i < colorBtns.Length; i++) {
      if (colorBtns[i] != null) {
        // Buttons beyond the palette length are hidden; for example, 6 buttons and 4 colors leave
        // the last 2 inactive.
        if (i < carColors.Length) {
          colorBtns[i].gameObject.SetActive(true);
          colorBtns[i].GetComponent<Image>().color = new Color(carColors[i].r, carColors[i].g, carColors[i].b, btnOpacity);
          }
        else {
          colorBtns[i].gameObject.SetActive(false);
          }
        }
      }
    }

  public void SetColor(int num) {
    // num must be a valid carColors index.
    carColor = carColors[num];
    PaintCar();
    }

  // tune paint details
  void PaintDetail() {
    Transform playerCar = GameObject.FindGameObjectWithTag("Player").transform;
    foreach (Transform child in playerCar) {
      if (child.gameObject.tag.Equals("Tuning")) {
        Transform tuneable = child;

        CarPartCategory[] carPartCategory = tuneable.GetComponentsInChildren<CarPartCategory>();
        foreach (CarPartCategory part in carPartCategory) {
          foreach (CommonPart subpart in part.parts) {
            // DontRequireReceiver lets parts without a PaintDetails method be skipped without an
            // error.
            subpart.SendMessage("PaintDetails", SendMessageOptions.DontRequireReceiver);
            }
          }
        }
      }
    }
  }
