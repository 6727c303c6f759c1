using System.Collections;
using UnityEngine;

/// <summary>
/// Slides a target vertically off screen while the CustomScrollSnap on this object is held, and
/// back when it is released.
/// </summary>
public class Show_HideButton_Vertical : MonoBehaviour
{
   [SerializeField] private RectTransform target;
   [SerializeField] private RectTransform referenceOffPosition;
   
   private float onPosition, offPosition;	// y position value of the target on it's ON screen and OFF screen positions
   [SerializeField] private  float duration = 0.15f;
   private bool isShowing = false, isHiding = false;
   private CustomScrollSnap snap;

   /// <summary>
   /// Called after a delay so the layout has settled before the target's current y is recorded as
   /// its on-screen position.
   /// </summary>
   private void SetUp()
   {
      // automatically set the position of target's ON and OFF screen
      onPosition = target.anchoredPosition.y;
      // Without a reference, offPosition stays 0, so hiding moves the target to anchored y 0.
      if(referenceOffPosition != null) {   // if offPositionReference is set, simply copy the y position of the reference to y position of hidePosition
         offPosition = referenceOffPosition.anchoredPosition.y;
         // destroy the referenced object after use to prevent errors / unecessary objects in scene
         Destroy(referenceOffPosition.gameObject);
      }
      // add actions to snap events to call functions to run when panel is held and released
      snap.holdAction += OnBeginHold;
      // SetUp runs again on every enable, so the handlers are subscribed again each time;
      // OnDisable removes them in pairs.
      snap.releaseAction += OnRelease;
   }
   private void OnEnable()
   {
      snap = GetComponent<CustomScrollSnap>();
      // The 0.25 second delay means holds that start sooner after enabling are not handled yet.
      Invoke(nameof(SetUp), 0.25F);
   }

   private void OnDisable()
   {
      // remove the previously added actions
      snap.holdAction -= OnBeginHold;
      snap.releaseAction -= OnRelease;
   }
   private void OnBeginHold() {
      // Show and Hide can overlap; the isShowing and isHiding flags are set but nothing here
      // checks them.
      StartCoroutine(Hide());
   }
   private void OnRelease() {
      StartCoroutine(Show());
   }
   /*
	 * Show button by moving button from hiding position in canvas to show position in canvas
	 */
   IEnumerator Show() {
      // Lerp the target from hiding to showing position
      isShowing = true;
      yield return snap.lerp.NonLinearLerp(offPosition, onPosition, duration, target);
      isShowing = false;
   }
   /*
	 * Hide button similarly as showing button
	 */
   IEnumerator Hide() {
      isHiding = true;
      yield return snap.lerp.NonLinearLerp(onPosition, offPosition, duration, target);
      isHiding = false;
   }
}
