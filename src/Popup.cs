using System;
using UnityEngine;
using UnityEngine.UI;

public class Popup : MonoBehaviour
{
    public Text messageText;
    public Button button;
    public Text buttonText;

    private Action buttonCallback;

    /// <summary>
    /// An empty title hides the button. Pressing the button runs the callback, if any, then
    /// closes the popup.
    /// </summary>
    public void Init(string msg, string btnTitle, Action callback)
    {
        messageText.text = msg;
        buttonText.text = btnTitle;
        buttonCallback = callback;
        button.gameObject.SetActive(!string.IsNullOrEmpty(btnTitle));
        button.onClick.AddListener(OnButtonPressed);
    }

    private void OnButtonPressed()
    {
        if (buttonCallback != null)
        {
            buttonCallback();
        }
        Destroy(gameObject);
    }
}
