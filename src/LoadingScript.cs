/*
 * Cycles the loading label through states every 0.3 s and wraps to the first; subtracting 0.3
 * carries leftover time over, so the pace doesn't drift.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingScript : MonoBehaviour
{
    [SerializeField]
    private Text loadingText;
    [SerializeField]
    private string[] states;

    private float timer;
    private int currentState;

    private void Update()
    {
        timer += Time.deltaTime;
        if(timer >= 0.3f)
        {
            currentState++;
            if (currentState == states.Length) currentState = 0;
            loadingText.text = states[currentState];
            timer -= 0.3f;
        }
    }
}
