/*
 * Cycles three rain objects so that only one is active at a time, stepping to the next roughly
 * every tenth of a second to animate the rain.
 */
using UnityEngine;

public class Rain : MonoBehaviour {

    public Transform rain1;
    public Transform rain2;
    public Transform rain3;
    private int num;
    private float timer;

    void Start() {
    }

    void Update() {
        // The first switch happens one frame after timer passes 0.1, and a long frame still gives
        // only one step.
        if (timer >= 0.1f) {
            // Until the first step, all three objects keep their scene state; num values 0, 1 and
            // 2 show rain1, rain2 and rain3 in turn, then the cycle wraps to 0.
            switch (num) {
                case 0:
                    rain1.gameObject.SetActive(true);
                    rain2.gameObject.SetActive(false);
                    rain3.gameObject.SetActive(false);
                    break;

                case 1:
                    rain1.gameObject.SetActive(false);
                    rain2.gameObject.SetActive(true);
                    rain3.gameObject.SetActive(false);
                    break;

                case 2:
                    rain1.gameObject.SetActive(false);
                    rain2.gameObject.SetActive(false);
                    rain3.gameObject.SetActive(true);
                    break;
            }

            num++;
            if (num > 2) {
                num = 0;
            }

            timer = 0;
        }

        timer += Time.deltaTime;
    }
}
