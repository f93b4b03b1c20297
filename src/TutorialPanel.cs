/*
 * Drives two tutorial slides: a tap-input slide and a booster slide. openBoosterSlide shows the
 * Passability booster with a next button. okButtonClick then switches to the Size booster with an
 * ok button and clears SettingManager.instance.isTutorialBooster, and a second click closes the
 * panel. The isInputSlide and isBoosterSlide flags report which slide was opened and are cleared
 * on close.
 */
using UnityEngine;
using UnityEngine.UI;
using branoren;

namespace doodleRope
{
    public class TutorialPanel: Panel
    {
        private Transform _stateInputTransform;
        private Transform _stateBoosterTransform;

        private bool _isInputSlide;
        private bool _isBoosterSlide;

        private string _boosterName;

        public bool isInputSlide
        {
            get
            {
                return _isInputSlide;
            }
        }

        public bool isBoosterSlide
        {
            get
            {
                return _isBoosterSlide;
            }
        }

        public void okButtonClick()
        {
            DoodleRope.instance.soundManager.playButtonClick();

            // _boosterName tells the two steps apart: Passability means the first booster slide is
            // showing, and any other value ends the tutorial. The analytics calls mark each step
            // as done and the next one as started.
            if (_boosterName == "Passability")
            {
                setBoosterSlide("Size", "ok");
                SettingManager.instance.isTutorialBooster = false;

                AnalyticsDecorator.instance.tutorialProceed("Passability", true);
                AnalyticsDecorator.instance.tutorialProceed("Size", false);

            }
            else
            {
                AnalyticsDecorator.instance.tutorialProceed("Size", true);

                close();
            }
        }

        public void openInputSlide()
        {
            gameObject.SetActive(true);

            _stateBoosterTransform.gameObject.SetActive(false);
            _stateInputTransform.gameObject.SetActive(true);

            Text text = _stateInputTransform.FindChild("Text").GetComponent<Text>();
            text.text = LocaleManager.getString("tutorial_tap");

            _isInputSlide = true;
        }

        public void openBoosterSlide()
        {
            setBoosterSlide("Passability", "next");

            Console.trace("openBoosterSlide(): " + _isBoosterSlide);

            AnalyticsDecorator.instance.tutorialProceed("Passability", false);
        }

        /// <summary>
        /// name picks the arrow and builds the locale keys; for Passability the keys are
        /// boost_Passability and tutorial_Passability. buttonText gives tutorial_next or
        /// tutorial_ok. The arrow child must be named Arrow followed by name.
        /// </summary>
        private void setBoosterSlide(string name, string buttonText)
        {
            gameObject.SetActive(true);

            _stateBoosterTransform.gameObject.SetActive(true);
            _stateInputTransform.gameObject.SetActive(false);

            // Both arrows are hidden before one is shown, so only the arrow for the current
            // booster stays visible.
            _stateBoosterTransform.FindChild("ArrowPassability").gameObject.SetActive(false);
            _stateBoosterTransform.FindChild("ArrowSize").gameObject.SetActive(false);
            _stateBoosterTransform.FindChild("Arrow" + name).gameObject.SetActive(true);

            Transform okButtonTransform = _stateBoosterTransform.FindChild("OkButton");
            Text text = okButtonTransform.FindChild("Text").GetComponent<Text>();
            text.text = LocaleManager.getString("tutorial_" + buttonText);

            Text nameText = _stateBoosterTransform.FindChild("NameText").GetComponent<Text>();
            nameText.text = LocaleManager.getString("boost_" + name);

            Text descText = _stateBoosterTransform.FindChild("Text").GetComponent<Text>();
            descText.text = LocaleManager.getString("tutorial_" + name);

            _isBoosterSlide = true;
            _boosterName = name;
        }

        public override void close()
        {
            base.close();

            // _boosterName keeps its value here; openBoosterSlide sets it again.
            _isInputSlide = false;
            _isBoosterSlide = false;

            Console.trace("close(): " + _isBoosterSlide);
        }

        /// <summary>
        /// Caches both state roots. openInputSlide and setBoosterSlide need them, so Awake must run
        /// before either is called.
        /// </summary>
        public void Awake()
        {
            _stateInputTransform = transform.FindChild("InputState");
            _stateBoosterTransform = transform.FindChild("BoosterState");
        }
    }
}
