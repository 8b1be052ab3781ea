/*
 * Moves the local player's Rigidbody2D from input in fixed steps and reports its position to the
 * server over UDP. Only one instance survives scene loads; later copies destroy themselves. While
 * input is held, a position is sent whenever the body has drifted more than Threshold from the
 * last sent spot or more than TimeToSend milliseconds have passed. Once input stops, one final
 * position is sent so others see the stop.
 */
using Game;
using Server.MessageProtocol;
using System;
using UnityEngine;

namespace Character
{
    public class MovementNetwork : MonoBehaviour
    {
        public float Speed = 0.02f;
        public float Threshold = 0.5f;

        private DateTime lastSentDateTime = DateTime.Now;
        public double TimeToSend = 50;

        private Rigidbody2D Body;
        private Movement PlayerMovement;

        private bool sendStopWalking;

        private Vector3 lastSentPosition;

        private static MovementNetwork playerMovementInstance;

        private void Awake()
        {
            DontDestroyOnLoad(transform.gameObject);

            if (playerMovementInstance == null)
            {
                playerMovementInstance = this;
            }
            else
            {
                Destroy(gameObject);
            }
        }

        private void Start()
        {
            Body = GetComponent<Rigidbody2D>();
            // The Movement on the first child supplies the view direction sent with each position.
            PlayerMovement = transform.GetChild(0).GetComponent<Movement>();
        }

        private void FixedUpdate()
        {
            // Nothing moves or sends until the client is connected, a character is selected, the
            // player's Movement is enabled and no loading is in progress.
            if (NetworkManagement.NetworkManagement.IsConnected && NetworkManagement.NetworkManagement.IsCharacterSelected && PlayerMovement.enabled && !Loader.Controller.IsLoading())
            {
                Vector2 input = GameManager.InputController.GetMovementVector();
                Vector3 currentPosition = Body.transform.position;

                if (input != Vector2.zero)
                {
                    if (isOverThreshold(lastSentPosition, currentPosition, Threshold) || isTimeToSend(TimeToSend))
                    {
                        lastSentDateTime = DateTime.Now;
                        CharacterPosition characterPosition = new CharacterPosition
                        {
                            X = currentPosition.x,
                            Y = currentPosition.y,
                            ViewDirection = (int) PlayerMovement.CurrentViewDirection
                        };
                        NetworkManagement.NetworkManagement.UdpSocket.Send(characterPosition);
                        lastSentPosition = Body.transform.position;
                        // Arms the single stop packet that is sent once input returns to zero.
                        sendStopWalking = true;
                    }
                }
                else
                {
                    if (sendStopWalking)
                    {
                        CharacterPosition characterPosition = new CharacterPosition
                        {
                            X = currentPosition.x,
                            Y = currentPosition.y,
                            ViewDirection = (int) PlayerMovement.CurrentViewDirection
                        };
                        NetworkManagement.NetworkManagement.UdpSocket.Send(characterPosition);
                        sendStopWalking = false;
                    }
                }

                // Speed is applied per fixed step: input (1, 0) with Speed 0.02 moves the body
                // 0.02 units each FixedUpdate.
                Body.MovePosition(Body.position + input * Speed);
            }
        }

        private bool isOverThreshold(Vector3 oldPosition, Vector3 currentPosition, float threshold)
        {
            return Vector3.Distance(oldPosition, currentPosition) > threshold;
        }

        private bool isTimeToSend(double milliseconds)
        {
            // Time is measured from the last moving send; the stop packet leaves the timer
            // untouched.
            return (DateTime.Now - lastSentDateTime).TotalMilliseconds > milliseconds;
        }
    }
}
