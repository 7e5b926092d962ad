/*
 * Creates empty game objects as children of one parent given at construction and remembers each in
 * a list, so that Clear can destroy them all together and a batch of baked objects can be built
 * again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DestructionEngine
{
    class BakeSkinManager
    {
        private readonly List<GameObject> _bakedObjects;
        private readonly GameObject _parent;

        public BakeSkinManager(GameObject parent)
        {
            _parent = parent;
            _bakedObjects = new List<GameObject>();
        }

        /// <summary>
        /// Create game object, that share same parent
        /// </summary>
        public GameObject CreateBakeObject(string name)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = _parent.transform;

            _bakedObjects.Add(go);

            return go;
        }

        /// <summary>
        /// Remove all created childs
        /// </summary>
        public void Clear()
        {
            // Only objects made through CreateBakeObject are destroyed, and Object.Destroy takes
            // effect at the end of the frame.
            foreach (GameObject go in _bakedObjects)
            {
                UnityEngine.Object.Destroy(go);
            }

            _bakedObjects.Clear();
        }
    }
}
