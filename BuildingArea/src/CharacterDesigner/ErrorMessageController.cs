/*
 * Shows or hides the error panel. Hiding also blanks the panel's text, and the panel starts hidden
 * when its Start runs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CharacterDesigner
{
    public class ErrorMessageController : MonoBehaviour
    {
        public GameObject ErrorMessageText;

        private void Start()
        {
            gameObject.SetActive(false);
        }

        public void HideErrorMessage()
        {
            gameObject.SetActive(false);

            ErrorMessageText.GetComponent<Text>().text = string.Empty;
        }

        public void DisplayErrorMessage(string errorMessage)
        {
            gameObject.SetActive(true);

            ErrorMessageText.GetComponent<Text>().text = errorMessage;
        }
    }
}
