// Stand-in for the Unity engine: the input and physics events that the host delivers in a frame (a key or mouse press,
// the mouse over an object, two colliders meeting), as the engine's input system and physics would.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        static readonly List<Action> s_Contacts = new List<Action>();
        static GameObject s_MouseObject, s_MouseTarget;

        static void ResetInput() { s_Contacts.Clear(); s_MouseObject = s_MouseTarget = null; }

        /// <summary>A key (or mouse button, KeyCode.Mouse0..2) goes down in the next frame and comes up <paramref name="frames"/>
        /// frames later: Input.GetKeyDown that first frame, GetKey while it is held, GetKeyUp the frame it comes up.</summary>
        public static void PressKey(KeyCode key, int frames = 1)
        {
            int down = Time.frameCount + 1;
            Input.s_Down[key] = down;
            Input.s_Up[key] = down + Math.Max(1, frames);
        }

        /// <summary>A tap of the left mouse button on the screen in the next frame: Input.GetMouseButtonDown(0), then Up.</summary>
        public static void PressMouse() { PressKey(KeyCode.Mouse0); }

        /// <summary>The left button pressed over an object in the next frame and let go the frame after, or, with
        /// <paramref name="dragTo"/>, moved over that object a frame later (dragging the first along) and let go there
        /// (<paramref name="heldFrames"/> after the press, if more than 2): Input.mousePosition is over them in turn. Scripts
        /// on a collider's object get OnMouseDown, OnMouseDrag each frame it is held, OnMouseUp, and OnMouseUpAsButton when
        /// let go over its own collider.</summary>
        public static void PressMouse(GameObject on, GameObject dragTo = null, int heldFrames = 0)
        {
            PressKey(KeyCode.Mouse0, dragTo == null ? 1 : Math.Max(2, heldFrames));
            s_MouseObject = on;
            s_MouseTarget = dragTo;
            Input.s_MousePosition = ScreenPoint(on);
        }

        static Vector3 ScreenPoint(GameObject g)
        {
            Camera cam = Camera.main;
            return cam != null ? cam.WorldToScreenPoint(g.transform.position) : g.transform.position;
        }

        static void RunMouse()
        {
            if (s_MouseObject == null) return;
            GameObject on = s_MouseObject;
            if (Input.GetMouseButtonDown(0)) { MouseMessage(on, "OnMouseDown"); PointerInput.Over(on, null); }
            else if (s_MouseTarget != null && Input.GetMouseButton(0))
            {
                Input.s_MousePosition = ScreenPoint(s_MouseTarget);
                PointerInput.Over(s_MouseTarget, on);
            }
            if (Input.GetMouseButton(0)) { MouseMessage(on, "OnMouseDrag"); return; }
            if (!Input.GetMouseButtonUp(0)) return;
            MouseMessage(on, "OnMouseUp");
            PointerInput.Over(s_MouseTarget ?? on, null);
            Collider2D own = on.GetComponent<Collider2D>();
            if (s_MouseTarget == null || own != null && own.bounds.Contains(new Vector3(s_MouseTarget.transform.position.x, s_MouseTarget.transform.position.y, own.bounds.center.z)))
                MouseMessage(on, "OnMouseUpAsButton");
            s_MouseObject = s_MouseTarget = null;
        }

        // the OnMouse* messages go only to an object with a collider, as the engine's mouse raycast finds it
        static void MouseMessage(GameObject on, string message)
        {
            if (on.GetComponent<Collider2D>() != null || on.GetComponent<Collider>() != null) Messages.Send(on, message, null);
        }

        /// <summary>Two colliders meet (<paramref name="enter"/>) or part in the next frame's physics step, reported as the
        /// physics engine reports it: OnTriggerEnter2D/Exit2D with the other collider when either is a trigger, else
        /// OnCollisionEnter2D/Exit2D with a Collision2D for the other; to the scripts on each collider's object, and on its
        /// Rigidbody2D's object when that is a parent.</summary>
        public static void Contact(Collider2D a, Collider2D b, bool enter)
        {
            s_Contacts.Add(() => { Report(a, b, enter); Report(b, a, enter); });
        }

        static void Report(Collider2D self, Collider2D other, bool enter)
        {
            if (self == null || other == null) return;
            bool trigger = self.isTrigger || other.isTrigger;
            string message = (trigger ? "OnTrigger" : "OnCollision") + (enter ? "Enter2D" : "Exit2D");
            object argument = trigger ? other : (object)new Collision2D { collider = other };
            Messages.Send(self.gameObject, message, argument);
            Rigidbody2D body = self.GetComponentInParent<Rigidbody2D>();
            if (body != null && body.gameObject != self.gameObject) Messages.Send(body.gameObject, message, argument);
        }

        static void RunContacts()
        {
            Action[] contacts = s_Contacts.ToArray();
            s_Contacts.Clear();
            foreach (Action c in contacts) c();
        }
    }
}
