/*
 * Instantiates the cardboard question prefab under this screen in Start and shows it with this
 * screen's in and out transitions. A show that arrives before Start is remembered in showRequested
 * and replayed there; later shows go straight to the question. Its answer becomes the persistent
 * cardboard mode, selects the Cardboard or mono camera, schedules VR input to come back after 2
 * seconds, and then reports the screen ready.
 */
using UnityEngine;

namespace Evtelio.UI
{
    /// <summary>
    /// Screen wrapper for CardboardQuestion
    /// </summary>
    public class CardboardQuestionIntro : IntroScreen
    {
        /// <summary>
        /// initialized becomes true once Start has created the question; until then ShowInternal
        /// can only record the request.
        /// </summary>
        private bool initialized = false;
        private bool showRequested = false;
        private CardboardQuestion cardboardQuestion;

        [SerializeField]
        private GameObject cardboardQuestionPrefab;

        private void Start()
        {
            //Initialize CardboardQuestion prefab
            if (cardboardQuestionPrefab == null)
            {
                // Start throws here when no prefab is assigned, so nothing is created and the
                // screen cannot show the question.
                throw new System.MissingFieldException("Please provide a prefab for the cardboard question");
            }

            GameObject go = GameObject.Instantiate(cardboardQuestionPrefab);
            go.name = "CardboardQuestion";
            cardboardQuestion = go.GetComponent<CardboardQuestion>();

            // worldPositionStays false keeps the prefab's local position, rotation and scale
            // relative to this screen.
            go.transform.SetParent(transform, false); 

            //Show CardboardQuestion
            initialized = true;
            if (showRequested)
            {
                cardboardQuestion.Show(OnCardboardQuestionResultCallback, GetInTransition(), GetOutTransition());
            }
        }

        public override void ShowInternal()
        {
            base.ShowInternal();

            showRequested = true;

            if (initialized)
            {
                cardboardQuestion.Show(OnCardboardQuestionResultCallback, GetInTransition(), GetOutTransition());
            }
        }

        private void OnCardboardQuestionResultCallback(bool enableCardboard)
        {
            VideoSetup.Instance.PersistentCardboardMode = enableCardboard;
            lanroLia_CameraManager.Instance.activateCamera(enableCardboard ? lanroLia_CameraManager.SupportedCameraTypes.Cardboard : lanroLia_CameraManager.SupportedCameraTypes.MonoScreenCamera, true, false);
            MenuSwitcher.Instance.ReactivateVrInputDelayed(2f);

            ScreenIsReady();
        }
    }
}
