/*
 * Shows three random digits written as words and asks for them to be pressed. Each correct digit
 * is removed from the pending list and echoed, and a wrong one logs a failure and draws a new set.
 * Emptying the list sends AgeGateSuccess to notifyObject.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AgeGate5 : MonoBehaviour
{
    public GameObject notifyObject;
    public Text numberTex;
    public Text guessText;
    List<int> numbersToPress = new List<int>();

    string[] numAsString = {
        "Zero",
        "One",
        "Two",
        "Three",
        "Four",
        "Five",
        "Six",
        "Seven",
        "Eight",
        "Nine"
    };

    void OnEnable()
    {
        ContainerStore.LogCustomEvent("AgeGate5.OnEnable", new Dictionary<string, object>());
        SetupAgeGate();
    }

    void SetupAgeGate()
    {
        numbersToPress.Clear();
        numberTex.text = string.Empty;
        guessText.text = string.Empty;
        // Digits may repeat. A prompt such as Two Two Seven leaves two 2s in the list, and each
        // one must be pressed.
        for (int i = 0; i < 3; i++)
        {
            int num = Random.Range(0, 10);
            numbersToPress.Add(num);
            if (i == 0)
                numberTex.text = numAsString[num];
            else
                numberTex.text += " " + numAsString[num];
        }
    }

    /// <summary>
    /// Order does not matter, because Remove takes out one matching occurrence wherever it is.
    /// Pressing 7, 2, 2 clears the Two Two Seven example above.
    /// </summary>
    public void EnterNumber(int number)
    {
        if (numbersToPress.Contains(number))
        {
            numbersToPress.Remove(number);
            guessText.text += number.ToString() + " ";
        }
        else
        {
            // Fail refills the list with three new digits, so the empty-list check below cannot
            // succeed on the same press.
            Fail();
        }

        if (numbersToPress.Count == 0)
        {
            Success();
        }
    }

    void Success()
    {
        ContainerStore.LogCustomEvent("AgeGate5.Success", new Dictionary<string, object>());
        // DontRequireReceiver means that if notifyObject has no AgeGateSuccess method, the message
        // is dropped without an error.
        notifyObject.SendMessage("AgeGateSuccess", SendMessageOptions.DontRequireReceiver);
    }

    void Fail()
    {
        ContainerStore.LogCustomEvent("AgeGate5.Fail", new Dictionary<string, object>());
        SetupAgeGate();
    }
}
