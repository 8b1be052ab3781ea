/*
 * Runs the character creation screen: pickers for body, hair and eyes, a name field, and confirm
 * and cancel buttons. Each picker cycles an index from 1 to its maximum, wrapping around, and
 * shows that skin on the preview at once. Confirming with a non-empty name registers that one
 * CharacterCreateResponse is awaited and sends a creation request over UDP; an empty name shows a
 * localized error instead. Cancelling resets everything and switches back to the character select
 * canvas.
 */
using Audio;
using Game;
using Localization;
using NetworkManagement;
using Server.MessageProtocol;
using UnityEngine;
using UnityEngine.UI;

namespace CharacterDesigner
{
    public class Controller : MonoBehaviour
    {
        public GameObject ConfirmButton;
        public GameObject CancelButton;
        public GameObject CharacterPreview;
        public GameObject CharacterNameInputField;
        public GameObject HairOptionPreviousButton;
        public GameObject HairOptionNextButton;
        public GameObject EyesOptionPreviousButton;
        public GameObject EyesOptionNextButton;
        public GameObject BodyOptionPreviousButton;
        public GameObject BodyOptionNextButton;
        public GameObject ErrorMessage;

        /// <summary>
        /// These are inclusive upper bounds for each picker; valid indices run from 1 up to these
        /// values.
        /// </summary>
        private const int bodyMaxValue = 8;
        private const int hairMaxValue = 68;
        private const int eyesMaxValue = 10;

        /// <summary>
        /// Current picker positions, sent as they are in the creation request.
        /// </summary>
        private int body = 1;
        private int hair = 1;
        private int eyes = 1;

        /// <summary>
        /// Puts the screen back to its starting state. Cancel also calls this, so the next visit
        /// starts clean.
        /// </summary>
        public void Init()
        {
            CharacterNameInputField.GetComponent<InputField>().text = string.Empty;
            // The placeholder text is read from Localization again on each Init.
            CharacterNameInputField.GetComponent<InputField>().placeholder.GetComponent<Text>().text = Manager.GetLocalizedValue("character_name");

            this.body = 1;
            this.hair = 1;
            this.eyes = 1;
            // The preview is synced to the reset indices so it matches what Confirm would send.
            CharacterPreview.GetComponent<CharacterPreview>().Body.GetComponent<CharacterPreviewPart>().SetSkin(body);
            CharacterPreview.GetComponent<CharacterPreview>().Hair.GetComponent<CharacterPreviewPart>().SetSkin(hair);
            CharacterPreview.GetComponent<CharacterPreview>().Eyes.GetComponent<CharacterPreviewPart>().SetSkin(eyes);

            InitButtons();
        }

        /// <summary>
        /// Each button's listeners are cleared before a new one is added, so calling Init
        /// repeatedly does not stack duplicate handlers that would fire an action more than once
        /// per click.
        /// </summary>
        public void InitButtons()
        {
            var hairOptionPreviousButton = HairOptionPreviousButton.GetComponent<Button>();
            hairOptionPreviousButton.onClick.RemoveAllListeners();
            hairOptionPreviousButton.onClick.AddListener(() => hairOptionPreviousButtonAction());

            var hairOptionNextButton = HairOptionNextButton.GetComponent<Button>();
            hairOptionNextButton.onClick.RemoveAllListeners();
            hairOptionNextButton.onClick.AddListener(() => hairOptionNextButtonAction());

            var eyesOptionPreviousButton = EyesOptionPreviousButton.GetComponent<Button>();
            eyesOptionPreviousButton.onClick.RemoveAllListeners();
            eyesOptionPreviousButton.onClick.AddListener(() => eyesOptionPreviousButtonAction());

            var eyesOptionNextButton = EyesOptionNextButton.GetComponent<Button>();
            eyesOptionNextButton.onClick.RemoveAllListeners();
            eyesOptionNextButton.onClick.AddListener(() => eyesOptionNextButtonAction());

            var bodyOptionPreviousButton = BodyOptionPreviousButton.GetComponent<Button>();
            bodyOptionPreviousButton.onClick.RemoveAllListeners();
            bodyOptionPreviousButton.onClick.AddListener(() => bodyOptionPreviousButtonAction());

            var bodyOptionNextButton = BodyOptionNextButton.GetComponent<Button>();
            bodyOptionNextButton.onClick.RemoveAllListeners();
            bodyOptionNextButton.onClick.AddListener(() => bodyOptionNextButtonAction());

            var cancelButton = CancelButton.GetComponent<Button>();
            cancelButton.onClick.RemoveAllListeners();
            cancelButton.onClick.AddListener(() => CancelButtonAction());

            var confirmButton = ConfirmButton.GetComponent<Button>();
            confirmButton.onClick.RemoveAllListeners();
            confirmButton.onClick.AddListener(() => ConfirmButtonAction());
        }

        /// <summary>
        /// Steps down with wraparound: body at 1 goes to 8, and hair at 5 goes to 4. Every step
        /// plays the click sound.
        /// </summary>
        private void previous(ref int index, int maxValue)
        {
            FindObjectOfType<AudioManager>().Play(AudioNameConstant.BUTTON_CLICK);
            if (index > 1)
            {
                index--;
            }
            else
            {
                index = maxValue;
            }
        }

        /// <summary>
        /// Steps up with wraparound: hair at 68 goes to 1, and eyes at 3 goes to 4.
        /// </summary>
        private void next(ref int index, int maxValue)
        {
            FindObjectOfType<AudioManager>().Play(AudioNameConstant.BUTTON_CLICK);
            if ((index + 1) <= maxValue)
            {
                index++;
            }
            else
            {
                index = 1;
            }
        }

        /// <summary>
        /// Each option action updates its index by ref, then applies it to the matching preview
        /// part.
        /// </summary>
        private void bodyOptionPreviousButtonAction()
        {
            previous(ref body, bodyMaxValue);
            CharacterPreview.GetComponent<CharacterPreview>().Body.GetComponent<CharacterPreviewPart>().SetSkin(body);
        }

        private void bodyOptionNextButtonAction()
        {
            next(ref body, bodyMaxValue);
            CharacterPreview.GetComponent<CharacterPreview>().Body.GetComponent<CharacterPreviewPart>().SetSkin(body);
        }

        private void eyesOptionNextButtonAction()
        {
            next(ref eyes, eyesMaxValue);
            CharacterPreview.GetComponent<CharacterPreview>().Eyes.GetComponent<CharacterPreviewPart>().SetSkin(eyes);
        }

        private void eyesOptionPreviousButtonAction()
        {
            previous(ref eyes, eyesMaxValue);
            CharacterPreview.GetComponent<CharacterPreview>().Eyes.GetComponent<CharacterPreviewPart>().SetSkin(eyes);
        }

        private void hairOptionNextButtonAction()
        {
            next(ref hair, hairMaxValue);
            CharacterPreview.GetComponent<CharacterPreview>().Hair.GetComponent<CharacterPreviewPart>().SetSkin(hair);
        }

        private void hairOptionPreviousButtonAction()
        {
            previous(ref hair, hairMaxValue);
            CharacterPreview.GetComponent<CharacterPreview>().Hair.GetComponent<CharacterPreviewPart>().SetSkin(hair);
        }

        public void HideErrorMessage()
        {
            ErrorMessage.GetComponent<ErrorMessageController>().HideErrorMessage();
        }

        /// <summary>
        /// An error sound accompanies every displayed message, including the empty-name case.
        /// </summary>
        public void DisplayErrorMessage(string errorMessage)
        {
            FindObjectOfType<AudioManager>().Play(AudioNameConstant.MESSAGE_ERROR);
            ErrorMessage.GetComponent<ErrorMessageController>().DisplayErrorMessage(errorMessage);
        }

        /// <summary>
        /// The name is read live from the input field on each call, so no copy of it is kept here.
        /// </summary>
        public string GetName()
        {
            return CharacterNameInputField.GetComponent<InputField>().text;
        }

        public void ConfirmButtonAction()
        {
            FindObjectOfType<AudioManager>().Play(AudioNameConstant.BUTTON_CLICK);

            // Any previous error is hidden before validating, so a successful retry clears the
            // message.
            HideErrorMessage();

            // Only an empty string is rejected; a name made only of spaces passes this check and
            // is sent.
            if (!string.IsNullOrEmpty(GetName()))
            {
                // Values go out exactly as picked, each between 1 and its maximum.
                CharacterCreateRequest characterCreateRequest = new CharacterCreateRequest
                {
                    CharacterName = GetName(),
                    CharacterBody = body,
                    CharacterHair = hair,
                    CharacterEyes = eyes
                };

                // The awaited response is registered before sending so a fast reply finds it
                // already expected.
                MessageManager.AddAwatedResponse(CharacterCreateResponse.TypeId, characterCreateRequest);
                // Exactly one response of this type is expected for this request.
                MessageManager.SetAwatedResponseExpectedCount(CharacterCreateResponse.TypeId, 1);

                NetworkManagement.NetworkManagement.UdpSocket.Send(characterCreateRequest);
            }
            else
            {
                DisplayErrorMessage(Manager.GetLocalizedValue("character_designer_error_0"));
            }
        }

        public void CancelButtonAction()
        {
            FindObjectOfType<AudioManager>().Play(AudioNameConstant.BUTTON_CLICK);

            // Init resets the name, pickers and preview, so returning later shows the defaults
            // rather than the abandoned choices.
            Init();

            HideErrorMessage();

            // Control returns to the character select screen, and nothing is sent to the server on
            // cancel.
            GameManager.CanvasManager.HideCanvas(CanvasName.CharacterDesigner);
            GameManager.CanvasManager.ShowCanvas(CanvasName.CharacterSelect);
        }
    }
}
