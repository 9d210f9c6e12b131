/*
 * Hands out farm GameObjects from one pool per FarmType. Each pool is created on first request
 * from the sample whose array index equals the enum's integer value. Objects are moved to a fixed
 * parking position when they are handed back.
 */
using System.Collections.Generic;
using Branovia.BitcoinDealer.Library.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.Farming
{
    public class FarmSamplesContainer : MonoBehaviour
    {
        [Tooltip("Order by FarmType enum")]
        [SerializeField] private GameObject[] _farmSamples;

        private readonly Dictionary<FarmType, GameObjectPool> _farmObjectPools = new Dictionary<FarmType, GameObjectPool>();

        public GameObject GetFarmObjectFromPool(FarmType farmType)
        {
            if (!_farmObjectPools.ContainsKey(farmType))
            {
                // The pool is created lazily, so a type that has never been requested costs
                // nothing; an enum value beyond the array length throws here.
                _farmObjectPools[farmType] = new GameObjectPool(_farmSamples[(int) farmType]);
            }

            return _farmObjectPools[farmType].Obtain();
        }
        
        public void FreeFarmObject(FarmType farmType, GameObject farmObject)
        {
            farmObject.transform.position = new Vector3(0, 12.8f, 0);

            // An object of a type whose pool was never created is only repositioned and is not
            // pooled.
            if (_farmObjectPools.ContainsKey(farmType))
            {
                _farmObjectPools[farmType].Free(farmObject);
            }
        }
    }
}
