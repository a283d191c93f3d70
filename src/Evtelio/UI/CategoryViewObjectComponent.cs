/*
 * Shows a category's title and image from its data and hands the same data to an optional click
 * component for swipe selection. Awake throws when the image or title reference is not assigned,
 * so a misconfigured prefab fails before any data arrives.
 */
using System;
using Services.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Evtelio.UI {
    public class CategoryViewObjectComponent : BaseViewObject {

        [SerializeField] private Image contentImg;
        [SerializeField] private Text categoryTitle;

        [NonSerialized]
        private lanroLia_VideoObjectClick videoObjClick;

        public void Awake() {
            if(contentImg == null) {
                throw new NullReferenceException("Content Img property is empty. Please drag the content image to the " + this.GetType() + " prefab.");
            }

            if(categoryTitle == null) {
                throw new NullReferenceException("Category Tile Txt property is empty. Please drag the user title text to the " + this.GetType() + " prefab.");
            }

            // The click component is optional; both places that use it check for null first.
            videoObjClick = GetComponent<lanroLia_VideoObjectClick>();
        }

        protected override void OnDataChanged() {
            CategoryVO categoryData = TryGetDataAs<CategoryVO>();
            // Data that is null or not a category leaves the view as it was.
            if(categoryData == null) return;

            // The image arrives later, and is kept only if the data has not changed since; the title is set at once.
            global::Services.ImageLoader.GetImage(categoryData.ImageUrl, (global::Services.ImageLoaderResult result) => {
                if (Data == categoryData)
                    contentImg.sprite = result.AsSprite();
            });

            categoryTitle.text = categoryData.Title;

            if(videoObjClick != null)
                videoObjClick.videoInfo = categoryData;
        }

        /// <summary>
        /// Does nothing when the object has no click component.
        /// </summary>
        public void AssignSwipeControl(lanroLia_SwipeToSelect swipControl) {
            if(videoObjClick != null)
                videoObjClick.assignSwipeControl = swipControl;
        }
    }
}
