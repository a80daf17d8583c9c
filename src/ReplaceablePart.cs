/*
 * Component with empty Start and Update, holding no fields or state.
 */
using UnityEngine;

public class ReplaceablePart: MonoBehaviour {

  void Start() {

    }

  void Update() {

    }
  }
