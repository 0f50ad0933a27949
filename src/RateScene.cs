/*
 * Builds the rating screen from the static RateSceneState, then runs a small dialogue. The
 * question label first asks whether the player likes the app, and the No/Yes buttons move it to a
 * write-to-us or a rate prompt. Setting State always refreshes the label, so Start finds the label
 * before it assigns State. The found objects and the dialogue state are static so that the static
 * Process, called by RateBtn, can reach them; they refer to the most recently started instance.
 */
using UnityEngine;

public class RateScene : MonoBehaviour {

        public enum RateSceneStateEnum {rating_without_hints = 0, without_hints_and_rating=1, full=2}
        /// <summary>
        /// Parts that Start keeps in each state: rating_without_hints keeps the question on its
        /// first showing only and removes the social panel and hint counter.
        /// without_hints_and_rating keeps only the social panel. full keeps the question on its
        /// first showing and the hint counter, and grants two hints.
        /// </summary>
        public static RateSceneStateEnum RateSceneState = RateSceneStateEnum.without_hints_and_rating;

        void Start() {
            // Set true only when the question is to be shown this time; while it stays false, the
            // question objects are destroyed below.
            var isAnythingToDestroy = false;

            if ((RateSceneState == RateSceneStateEnum.rating_without_hints) || (RateSceneState == RateSceneStateEnum.full)) {
                // The PlayerPrefs key limits the question to one showing while saved preferences
                // last; it is written as soon as the question is kept, not when it is answered.
                if (!PlayerPrefs.HasKey("WasRatingQuestion")) {
                    isAnythingToDestroy = true;
                    PlayerPrefs.SetInt("WasRatingQuestion", 1);
                }
            }

            // Found before State is assigned, because the State setter calls Refresh, which writes
            // to quest_text.
            var go = GameObject.Find ("MainScene/Question/Label");
            quest_text = go.GetComponent<GUIText>();

            obj1 = GameObject.Find ("MainScene/MenuButtonNo");
            obj2 = GameObject.Find ("MainScene/MenuButtonYes");
            obj3 = GameObject.Find ("MainScene/Question");
            objSocialNet = GameObject.Find ("MainScene/SocialNetPanel");

            if (!isAnythingToDestroy) {
                DestroyQuestion();
            }

            if (RateSceneState != RateSceneStateEnum.without_hints_and_rating) {
                DestroySocialNet();
            }

            if ((RateSceneState == RateSceneStateEnum.rating_without_hints) || (RateSceneState == RateSceneStateEnum.without_hints_and_rating)) {
                var obj = GameObject.Find ("MainScene/HintsCount");
                Destroy(obj);
                // This local obj2 shadows the static obj2 field, which holds the Yes button, only
                // inside this block.
                var obj2 = GameObject.Find ("MainScene/Hint");
                Destroy(obj2);
            }

            if (RateSceneState == RateSceneStateEnum.full) {
                // Granted on every start in the full state, not only on the first.
                ShopManager.GiveHints(2);
            }

            // Resets the dialogue to its first question; through the setter, this also shows the
            // like_app text.
            State = StateEnum.islike;

            var backbtn_go = GameObject.Find("MainScene/StatusPanel/BackBtn");
            BackBtn backbtn = backbtn_go.GetComponent<BackBtn>();
            backbtn.EndSceneFunc = Exit;
        }
        private static void DestroySocialNet() {
            // Unity's bool test on the object is false once it is destroyed or if Find returned
            // null, so a later call does nothing.
            if (objSocialNet) {
                Destroy(objSocialNet);
            }
        }
        private static void DestroyQuestion() {
            if (obj1) {
                Destroy(obj1);
            }
            if (obj2) {
                Destroy(obj2);
            }
            if (obj3) {
                Destroy(obj3);
            }
        }

        void Update() {
            if (Input.GetKeyDown (KeyCode.Escape)) {
                Exit();
            }
        }

        void Exit() {
            SceneChange.FromRateToMainMenu();
        }

        private static GUIText quest_text;
        private static GameObject obj1;
        private static GameObject obj2;
        private static GameObject obj3;
        private static GameObject objSocialNet;
        enum StateEnum {islike, like, notlike };
        private static StateEnum _state;

        private static StateEnum State {
            get {
                return _state;
            }

            set {
                _state = value;
                Refresh();
            }
        }

        /// <summary>
        /// In islike, a press only changes State: 0 leads to notlike and 1 to like. In like or
        /// notlike, 0 hides the question, and 1 opens the store page or a mail draft while leaving
        /// State unchanged. Any other number is ignored.
        /// </summary>
        public static void Process(int btn) {
            switch (State) {
                case StateEnum.islike: 
                    switch (btn) {
                        case 0: State = StateEnum.notlike; break;
                        case 1: State = StateEnum.like; break;
                        default: break;
                    }
                    break;
                case StateEnum.like: 
                    switch (btn) {
                        case 0: DestroyQuestion(); break;
                        case 1: Application.OpenURL("https://play.google.com/store/apps/details?id=com.gamestudio.LaserBoxWinter"); break;
                        default: break;
                    }
                    break;
                case StateEnum.notlike: 
                    switch (btn) {
                        case 0: DestroyQuestion(); break;
                        case 1: Application.OpenURL("mailto:support@laserbox.example?subject=ToLaserBoxDevelopers&body="); break;
                        default: break;
                    }
                    break;
                default: break;
            }
        }

        private static void Refresh() {
            // Chooses the key: like gives rate_app, notlike gives letter_to_us, and islike gives
            // like_app; the text is then looked up through Localization.
            quest_text.text = Localization.GetText(State == StateEnum.like? "rate_app":State==StateEnum.notlike ? "letter_to_us":"like_app");
        }
    }
