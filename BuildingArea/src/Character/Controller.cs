/*
 * Character label holding an id and a username. Setting Username also writes it to UsernameText
 * when that is assigned; a text linked later shows nothing until the next set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Character
{
    public class Controller : MonoBehaviour
    {
        public int Id;

        public string Username
        {
            get
            {
                return username;
            }
            set
            {
                username = value;

                if (UsernameText != null)
                {
                    UsernameText.text = value;
                }
            }
        }

        private string username = string.Empty;
        public Text UsernameText;
    }
}
