/*
 * Base for objects the player can use while inside their 2D trigger: entering shows a marker and
 * subscribes Interact to the Player's interaction event, leaving hides the marker and
 * unsubscribes.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Interactables
{
    public abstract class Interactable : MonoBehaviour
    {
        #region Fields

        [SerializeField]
        private float markerOffset = 1f;

        [FormerlySerializedAs("marker")]
        [SerializeField]
        private UIMarker markerPrefab;

        private UIMarker marker;

        #endregion

        #region Methods

        protected abstract void Interact();

        private void Awake()
        {
            marker = Instantiate(markerPrefab, transform);
            // The marker is parented to this object, so the offset is local; an offset of 1 places
            // it one unit above the pivot.
            marker.transform.localPosition = new Vector2(0, markerOffset);
            marker.Hide();
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.CompareTag("Player"))
            {
                if (marker != null) marker.Show();
                // The collider tagged Player must carry a Player component. Enter and exit must
                // pair up, because += adds another subscription each time.
                other.GetComponent<Player>().interaction += Interact;
            }
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            if (other.CompareTag("Player"))
            {
                if (marker != null) marker.Hide();
                other.GetComponent<Player>().interaction -= Interact;
            }
        }

        #endregion
    }
}
