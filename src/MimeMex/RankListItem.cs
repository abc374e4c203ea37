using UnityEngine;
using UnityEngine.UI;

namespace MimeMex
{
    public class RankListItem : MonoBehaviour
    {
        public Color color;

        public Text nameText;

        public Text rankText;

        public Text scoreText;

        /// <summary>
        /// Only the alpha of the stored color becomes zero, so the RGB is kept and all three texts
        /// become invisible.
        /// </summary>
        public void HideItem()
        {
            color.a = 0f;
            nameText.color = color;
            scoreText.color = color;
            rankText.color = color;
        }

        /// <summary>
        /// The color parameter hides the field, so the stored color is not changed; the alpha is
        /// forced to 1, and the rank text's content is not set here.
        /// </summary>
        public void ShowItem(string name, int score, Color color)
        {
            nameText.text = name;
            scoreText.text = score + string.Empty;
            color.a = 1f;
            nameText.color = color;
            scoreText.color = color;
            rankText.color = color;
        }
    }
}
