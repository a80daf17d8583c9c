/*
 * Moves this object along z so it stays at the target's z plus offset.z, leaving x and y where
 * they are. This runs in LateUpdate, after movement updates, and target must be assigned before
 * the first LateUpdate.
 */
using UnityEngine;

namespace UnitySampleAssets.Utility
{
    public class FollowTarget : MonoBehaviour
    {
        public Transform target;
        public Vector3 offset = new Vector3(0f, 7.5f, 0f);
        Transform myTransform;

        void Start()
        {
            myTransform = transform;
        }


        private void LateUpdate()
        {
            Vector3 tmpPos = myTransform.position;
            tmpPos.z = target.position.z + offset.z;
            myTransform.position = tmpPos;
        }
    }
}
