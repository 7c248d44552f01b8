/*
 * Exposes the last started instance through the static Singleton property.
 */
using UnityEngine;
using SLua;
using UnityEngine.UI;



namespace BelteMex.UnityUI
{
    public class UnityUIManager : VariableManager
    {
        static UnityUIManager singleton;
        public static UnityUIManager Singleton
        {
            get
            {
                return singleton;
            }
        }

        void Start()
        {
            // Assigned in Start, not Awake, so Singleton is null during other objects' Awake.
            singleton = this;
        }

        void Update()
        {

        }

    }
}
