/*
 * Shows or hides a car's stock part objects and their direct children. Shown objects that are
 * untextured are tinted with the current car color, and each shown part is snapped to its
 * attachment point. PaintDetails repaints only active parts when ColorSetting broadcasts a color
 * change.
 */
using UnityEngine;
using UnityEngine.UI;

public class OriginalPart: MonoBehaviour {

  public Transform[] originalPart;
  public ColorSetting colorSetting;
  public bool colorable;
  public Transform[] attachmentPoint;

  /// <summary>
  /// Each part and its direct children follow the selected flag. Only on selection are they
  /// painted, and only the part itself is attached.
  /// </summary>
  private void OnBtnPart(bool selected) {
    if (originalPart.Length > 0) {
      for (int i = 0; i < originalPart.Length; i++) {  // go thru all sub parts
        Transform tmp = originalPart[i];
        if (tmp) {
          tmp.gameObject.SetActive(selected);
          if (selected) {
            PaintDetail(tmp); // check color
            Attachment(i);
            }
          if (tmp.childCount > 0) {  // if that part has child
            foreach (Transform child in tmp) {
              child.gameObject.SetActive(selected);
              if (selected) {
                PaintDetail(child);
                }
              }
            }
          }
        }
      }
    }

  void PaintDetail(Transform prt) {
    // Skips textured renderers and parts not marked colorable.
    if (colorable && prt.GetComponent<Renderer>() && prt.GetComponent<Renderer>().material.mainTexture == null) {
      prt.GetComponent<Renderer>().material.SetColor("_Color", colorSetting.carColor);
      }
    }

  void PaintDetails() {
    // paint parts on color changed
    foreach (Transform part in originalPart) {
      if (part && part.gameObject.activeSelf) {
        PaintDetail(part);
        foreach (Transform child in part) {
          if (child.gameObject.activeSelf) {
            PaintDetail(child);
            }
          }
        }
      }
    }

  void Attachment(int i) {
    // When attachmentPoint is not empty, it must be at least as long as originalPart, since both
    // are indexed by the same i. Scale is copied as local scale.
    if (attachmentPoint.Length > 0 && attachmentPoint[i] != null) {
      originalPart[i].position = attachmentPoint[i].position;
      originalPart[i].rotation = attachmentPoint[i].rotation;
      originalPart[i].localScale = attachmentPoint[i].localScale;
      // Needs a MAIN-tagged object. Reparenting happens only when it has a GameController;
      // otherwise the part just takes the point's pose.
      if (GameObject.FindGameObjectWithTag("MAIN").GetComponent<GameController>()) {
        originalPart[i].SetParent(attachmentPoint[i]);
		    }
	    }
    }
  }
