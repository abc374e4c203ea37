/*
 * A serializable value type that holds one entry's id, name and score; its constructor takes them
 * in the order id, name, score.
 */
using System;
using UnityEngine;

namespace MimeMex
{
    [Serializable]
    public struct ScoreInfo
    {
        public int id;

        public int score;

        public string name;

        public ScoreInfo(int id, string name, int score)
        {
            this.id = id;
            this.name = name;
            this.score = score;
        }
    }
}
