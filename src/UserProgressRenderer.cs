/*
 * Shows a user's name and icon image inside its ContentLayout child.
 */
using UnityEngine;
using UnityEngine.UI;

namespace doodleRope
{
    public class UserProgressRenderer: MonoBehaviour
    {
        private RawImage _iconImage;
        public Text _nameText;

        public void setData(string name, Texture icon)
        {
            _nameText.text = name;
            _iconImage.texture = icon;
        }


        /// <summary>
        /// Caches the image and the text from ContentLayout, which setData relies on. Any name text
        /// set in the Inspector is replaced here.
        /// </summary>
        public void Awake()
        {
            Transform contentTransform = transform.FindChild("ContentLayout");

            _iconImage = contentTransform.FindChild("Image").GetComponent<RawImage>();
            _nameText = contentTransform.FindChild("Text").GetComponent<Text>();
        }
    }
}
