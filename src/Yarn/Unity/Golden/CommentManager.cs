/*
 * Adds a new comment entry by instantiating the comment prefab under this object.
 */
using UnityEngine;

namespace Yarn.Unity.Golden
{
    public class CommentManager : MonoBehaviour
    {
        public Transform commentPrefab;

        void Awake()
        {

        }

        public void AddComment()
        {
            Debug.Log("Adding new comment");
            Transform postItem = Instantiate(commentPrefab, this.gameObject.transform, true);
            // Instantiating with worldPositionStays true can leave a parent-compensated scale, so
            // the local scale is reset to 1.
            postItem.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        }
    }
}
