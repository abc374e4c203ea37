/*
 * Holds the serialized settings for the rate popup, editable in the Unity inspector but read-only
 * in code: a session count, a minimum game time and a minimum score.
 */
using System;
using UnityEngine;

namespace MimeMex
{
    [Serializable]
    public class RatePopupValues
    {
        [SerializeField]
        private int afterSession;

        [SerializeField]
        private int minGameTime;

        [SerializeField]
        private int minScore;

        public int AfterSession
        {
            get { return afterSession; }
        }

        public int MinGameTime
        {
            get { return minGameTime; }
        }

        public int MinScore
        {
            get { return minScore; }
        }
    }
}
