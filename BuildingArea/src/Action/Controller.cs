/*
 * A MonoBehaviour that polls a fixed list of player actions every frame and runs each one whose
 * CanExecute returns true. Each action gets this object's transform and the Movement found on its
 * first child. Start fills the list and caches components, so Update relies on Start having run.
 * Lock and Unlock set the component's enabled flag, which stops or resumes the Update polling.
 */
using Game;
using System.Collections.Generic;
using UnityEngine;

namespace Action
{
    public class Controller : MonoBehaviour
    {
        private Rigidbody2D Body;
        private Character.Movement PlayerMovement;
        private List<IAction> actions = new List<IAction>();

        void Start()
        {
            Body = GetComponent<Rigidbody2D>();
            // The player's first child must carry Character.Movement; that component is passed to
            // every action.
            PlayerMovement = transform.GetChild(0).GetComponent<Character.Movement>();
            this.actions.Add(new PlayerInteract());
            this.actions.Add(new SelectedItemUse());
            this.actions.Add(new ChatToggle());
            this.actions.Add(new EquipmentToggle());
            this.actions.Add(new HouseItemRemove());
            this.actions.Add(new InventoryToggle());
            this.actions.Add(new WindowsClose());
            this.actions.Add(new PortalRemove());
        }

        public void Unlock()
        {
            this.enabled = true;
        }

        public void Lock()
        {
            this.enabled = false;
        }


        // Update is called once per frame
        void Update()
        {
            // Actions are checked in list order within one frame, so several can execute in the
            // same Update if several inputs are active.
            foreach (IAction action in this.actions)
            {
                if (action.CanExecute())
                {
                    action.Execute(this.transform, PlayerMovement);
                }
            }
        }
    }
}
