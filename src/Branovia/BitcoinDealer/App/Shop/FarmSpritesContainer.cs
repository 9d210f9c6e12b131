/*
 * Returns the sprite for a farm type as seen from the top or the bottom. Each side has its own
 * array, indexed by the FarmType enum's integer value. Any other side value throws; an enum value
 * past the end of an array throws IndexOutOfRangeException.
 */
using System;
using Branovia.BitcoinDealer.App.Farming;
using UnityEngine;

namespace Branovia.BitcoinDealer.App.Shop
{
    public class FarmSpritesContainer : MonoBehaviour
    {

        [Tooltip("Order by FarmType enum")]
        [SerializeField] private Sprite[] _botFarmSprites;

        [Tooltip("Order by FarmType enum")]
        [SerializeField] private Sprite[] _topFarmSprites;
        
        public Sprite GetFarmSprite(FarmType farmType, FarmViewSide farmViewSide)
        {
            switch (farmViewSide)
            {
                case FarmViewSide.Top:
                    return _topFarmSprites[(int) farmType];
                case FarmViewSide.Bot:
                    return _botFarmSprites[(int) farmType];
                default:
                    throw new ArgumentOutOfRangeException(nameof(farmViewSide), farmViewSide, null);
            }
        }
    }
}
