/*
 * Builds a running total from tokens sent by activated cells. "+" and "-" are remembered, and a
 * number is applied with the last operator, or replaces the total when there is none. "finish"
 * compares the total with solutionValue. A match fires "OnSuccess". A mismatch blocks touch and
 * resets after 0.3 s.
 */
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.EventSystems;

public class Puzzle028 : MonoBehaviour
{
    public int solutionValue;
    public int curValue;

    public string lastOperator;

    public AudioSource clickSound;
    
    bool isFirstActivated;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void Add(string value)
    {
        if (value == "+" || value == "-")
        {
            lastOperator = value;
        }
        else
        {
            int val;

            // Tokens that are neither operators, integers nor "finish" change nothing, but they
            // still reach the sound step.
            if (int.TryParse(value, out val))
            {
                // For example, "3", "+", "4", "-", "2" gives totals of 3, 7 and then 5.
                if (lastOperator == string.Empty)
                {
                    curValue = val;
                }
                else if (lastOperator == "+")
                {
                    curValue += val;
                }
                else if (lastOperator == "-")
                {
                    curValue -= val;
                }
            }
            else if (value == "finish")
            { 
                if (curValue == solutionValue)
                {
                    Success();
                }
                else
                {
                    GetComponent<Touchable>().touchable = false;

                    // Reset is invoked by name after 0.3 s, so renaming the method breaks this
                    // call.
                    Invoke("Reset", 0.3f);
                }
            }
        }

        // Only the first Add in the object's lifetime is silent. Reset never clears the flag.
        if (!isFirstActivated)
        {
            isFirstActivated = true;
        }
        else
        {
            clickSound.Play();
        }
    }

    public void Success()
    {
        GetComponent<Events>().ActionById("OnSuccess");
    }

    public void Reset()
    {
        // Clearing the operator makes the next number replace the total.
        curValue = 0;
        lastOperator = string.Empty;
        GetComponent<Events>().ActionById("OnReset");

        GetComponent<Touchable>().touchable = true;
    }
}
