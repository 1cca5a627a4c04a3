/*
 * Drives the in-game HUD and pause handling. Awake finds the crosshair, backgrounds, texts, menus,
 * button groups and sensitivity sliders by name and applies the saved sensitivity. Each Update
 * then handles pause, reload and menu input and fades the optional mission texts. While a
 * MainCharacter exists it also shows life, bullets, timed blinking messages, the crosshair, bullet
 * time and the auto-reload countdown. Other code reaches it through the static Singleton to post
 * messages, mission texts, the score text and strike flashes. The pause state lives in the static
 * GenericSceneConfiguration.PAUSE_MODE, which this class both reads and writes.
 */
using RALNEVAN.Basics;
using RALNEVAN.Characters.FirstPerson;
using RALNEVAN.SpecialInput;
using UnityEngine;
using UnityEngine.UI;

namespace RALNEVAN.OneClickWeaponCreator
{
    public class MainHUD : MonoBehaviour
    {
        public static MainHUD Singleton = null;
        private GenericCrosshair MainCrosshair;
        private Fadeable StrokeBG;
        private Fadeable BlackBG;
        private Text LifeText;
        private Text BulletText;
        private Text BasicMessage;
        private Text SecondaryMessage;
        [HideInInspector]
        public Fadeable WaveBG;
        // basic axes
        private float basicMessageCounter = 0;
        /// <summary>
        /// Each message has a countdown in seconds and a blink phase that UpdateMessages cycles
        /// from 0 to 0.5 s.
        /// </summary>
        private float basicMessageBlink = 0;
        private float secondaryMessageCounter = 0;
        private float secondaryMessageBlink = 0;

        //special
        private bool crosshairAllowed = true;
        private Fadeable BulletTimeIdentifier;
        private GameObject OptionsMenu;
        [HideInInspector]
        public GameObject PlayerButtons;
        [HideInInspector]
        public GameObject CarButtons;
        [HideInInspector]
        public GameObject AirButtons;
        [HideInInspector]
        public Slider XSensitibitySlider;
        [HideInInspector]
        public Slider YSensitibitySlider;

        // Mission hud
        private bool missionHUDExists = false;
        private Text MissionDescriptionText;
        private RawImage MissionDescriptionBG;
        private Image MissionStartingButton;
        private Text MissionMinimalInformationText;
        private Text MisisionSpecificInformationText;

        /// <summary>
        /// Seconds left for each mission text. While a timer is above zero its element is faded in,
        /// and after that it is faded out. The description timer also drives the background and the
        /// starting button.
        /// </summary>
        private float MissionDescriptionTextTimer = 0;
        private float MissionMinimalInformationTextTimer = 0;
        private float MisisionSpecificInformationTextTimer = 0;

        // Score hud
        private bool scoreHUDExists = false;
        private Text ScoreText;

        // simple delay to autoReload
        private float timeBeforeAutoReloadSceneOnDead = 24;

        /// <summary>
        /// Scene-wide objects are found with GameObject.Find, which returns null for missing or
        /// inactive objects, so those must exist and be active when Awake runs. The remaining ones
        /// are looked up by name under this transform.
        /// </summary>
        void Awake()
        {
            Singleton = this;

            // Must run before the slider values are read from ConfigSaver.Singleton.parameters
            // below.
            ConfigSaver.LoadIfNotExists();

            // cache GUI variables
            MainCrosshair = GameObject.Find("MainCrosshair").GetComponent<GenericCrosshair>();

            // stroke bg
            StrokeBG = GameObject.Find("StrokeBG").GetComponent<Fadeable>();
            // The strike flash starts fully faded out; NewStrike raises it to 1 and Update fades
            // it back.
            StrokeBG.fading = 0;

            // wave bg
            WaveBG = GameObject.Find("WaveBG").GetComponent<Fadeable>();
            // The image is switched on but the object is deactivated, so WaveBG stays hidden until
            // its object is activated through this public field.
            WaveBG.GetComponent<Image>().enabled = true;
            WaveBG.gameObject.SetActive(false);

            BlackBG = GameObject.Find("BlackBG").GetComponent<Fadeable>();

            // life text
            LifeText = GameObject.Find("LifeText").GetComponent<Text>();

            // bullets text
            BulletText = GameObject.Find("BulletText").GetComponent<Text>();

            // bullet time identifier
            BulletTimeIdentifier = BasicFunctions.GetTransformInChildsByName(transform, "BulletTimeIdentifier").GetComponent<Fadeable>();

            BasicMessage = BasicFunctions.GetTransformInChildsByName(transform, "BasicMessage").GetComponent<Text>();
            // Both messages start hidden; UpdateMessages sets their visibility every frame.
            BasicMessage.enabled = false;

            SecondaryMessage = BasicFunctions.GetTransformInChildsByName(transform, "SecondaryMessage").GetComponent<Text>();
            SecondaryMessage.enabled = false;

            ///// Menus loading /////
            OptionsMenu = GameObject.Find("OptionsMenu");
            // The canvas is enabled while its object is deactivated, so HandleOptions only has to
            // toggle the object with PAUSE_MODE.
            OptionsMenu.GetComponent<Canvas>().enabled = true;
            OptionsMenu.gameObject.SetActive(false);

            PlayerButtons = BasicFunctions.GetTransformInChildsByName(transform, "PlayerButtons").gameObject;
            CarButtons = BasicFunctions.GetTransformInChildsByName(transform, "CarButtons").gameObject;
            AirButtons = BasicFunctions.GetTransformInChildsByName(transform, "AirButtons").gameObject;

            // Only the PlayerButtons group starts visible.
            CarButtons.gameObject.SetActive(false);
            AirButtons.gameObject.SetActive(false);

            // sensitivity
            XSensitibitySlider = BasicFunctions.GetTransformInChildsByName(transform, "XSensitibitySlider").GetComponent<Slider>();
            YSensitibitySlider = BasicFunctions.GetTransformInChildsByName(transform, "YSensitibitySlider").GetComponent<Slider>();

            // The sliders and the controller's static sensitivities start from the same saved
            // values, so HandleOptions sees no difference and saves nothing until a slider moves.
            XSensitibitySlider.value = ConfigSaver.Singleton.parameters.actualXSensitibity;
            YSensitibitySlider.value = ConfigSaver.Singleton.parameters.actualYSensitibity;

            RALNEVANFirstPersonController.XSENSITIBITY = ConfigSaver.Singleton.parameters.actualXSensitibity;
            RALNEVANFirstPersonController.YSENSITIBITY = ConfigSaver.Singleton.parameters.actualYSensitibity;

            // mission load
            LoadMissionTexts();
            // score load
            LoadScoreTexts();
        }
        /// <summary>
        /// The score part is optional: without a ScoreText child, scoreHUDExists stays false and
        /// ScoreText stays null.
        /// </summary>
        private void LoadScoreTexts()
        {
            // the part is not added
            if (!BasicFunctions.GetTransformInChildsByName(transform, "ScoreText"))
                return;

            ScoreText = BasicFunctions.GetTransformInChildsByName(transform, "ScoreText").GetComponent<Text>();

            scoreHUDExists = true;

            var container = BasicFunctions.GetTransformInChildsByName(transform, "ScoresContainer");
            container.localPosition = Vector3.zero;
        }
        private void UpdateScoreTexts()
        {
            if (scoreHUDExists)
            {
                // nothing
            }
        }
        /// <summary>
        /// Does nothing when the score part is absent, since ScoreText is then null.
        /// </summary>
        public void SetScoreText(string t)
        {
            if (ScoreText)
                ScoreText.text = t;
        }
        /// <summary>
        /// All five mission children must exist. If any is missing, the method returns before
        /// setting any field, which leaves missionHUDExists false and UpdateMissionTexts idle.
        /// </summary>
        private void LoadMissionTexts()
        {
            // check if one is missing
            if (!BasicFunctions.GetTransformInChildsByName(transform, "MissionDescriptionText"))
                return;
            if (!BasicFunctions.GetTransformInChildsByName(transform, "MissionDescriptionBG"))
                return;
            if (!BasicFunctions.GetTransformInChildsByName(transform, "MissionStartingButton"))
                return;
            if (!BasicFunctions.GetTransformInChildsByName(transform, "MissionMinimalInformationText"))
                return;
            if (!BasicFunctions.GetTransformInChildsByName(transform, "MisisionSpecificInformationText"))
                return;

            MissionDescriptionText = BasicFunctions.GetTransformInChildsByName(transform, "MissionDescriptionText").GetComponent<Text>();
            // Each element starts fully transparent and inactive; UpdateMissionTexts brings it in
            // once its timer is set.
            MissionDescriptionText.GetComponent<NormalMaterial>().Fading = 0;
            MissionDescriptionText.gameObject.SetActive(false);

            MissionDescriptionBG = BasicFunctions.GetTransformInChildsByName(transform, "MissionDescriptionBG").GetComponent<RawImage>();
            MissionDescriptionBG.GetComponent<NormalMaterial>().Fading = 0;
            MissionDescriptionBG.gameObject.SetActive(false);

            MissionStartingButton = BasicFunctions.GetTransformInChildsByName(transform, "MissionStartingButton").GetComponent<Image>();
            MissionStartingButton.GetComponent<NormalMaterial>().Fading = 0;
            MissionStartingButton.gameObject.SetActive(false);

            MissionMinimalInformationText = BasicFunctions.GetTransformInChildsByName(transform, "MissionMinimalInformationText").GetComponent<Text>();
            MissionMinimalInformationText.GetComponent<NormalMaterial>().Fading = 0;
            MissionMinimalInformationText.gameObject.SetActive(false);

            MisisionSpecificInformationText = BasicFunctions.GetTransformInChildsByName(transform, "MisisionSpecificInformationText").GetComponent<Text>();
            MisisionSpecificInformationText.GetComponent<NormalMaterial>().Fading = 0;
            MisisionSpecificInformationText.gameObject.SetActive(false);

            // Set only after all five elements are cached, so UpdateMissionTexts can use them
            // without null checks.
            missionHUDExists = true;

            var container = BasicFunctions.GetTransformInChildsByName(transform, "MissionsContainer");
            container.localPosition = Vector3.zero;
        }
        /// <summary>
        /// Each element's NormalMaterial gets a state that is true while its timer is above zero,
        /// with a step of 4 * deltaTime. Its object stays active only while Fading is above zero.
        /// Example: ShowMissionMinimalInformationText(t, 5) keeps the state true for about 5 s; the
        /// object is then switched off once its Fading falls back to zero.
        /// </summary>
        private void UpdateMissionTexts()
        {
            if (missionHUDExists)
            {

                MissionDescriptionText.GetComponent<NormalMaterial>().SetFadingByState(MissionDescriptionTextTimer > 0, 4 * Time.deltaTime);
                MissionDescriptionBG.GetComponent<NormalMaterial>().SetFadingByState(MissionDescriptionTextTimer > 0, 4 * Time.deltaTime);
                MissionStartingButton.GetComponent<NormalMaterial>().SetFadingByState(MissionDescriptionTextTimer > 0, 4 * Time.deltaTime);

                MissionDescriptionText.gameObject.SetActive(MissionDescriptionText.GetComponent<NormalMaterial>().Fading > 0);
                MissionDescriptionBG.gameObject.SetActive(MissionDescriptionBG.GetComponent<NormalMaterial>().Fading > 0);
                MissionStartingButton.gameObject.SetActive(MissionStartingButton.GetComponent<NormalMaterial>().Fading > 0);

                MissionMinimalInformationText.GetComponent<NormalMaterial>().SetFadingByState(MissionMinimalInformationTextTimer > 0, 4 * Time.deltaTime);
                MissionMinimalInformationText.gameObject.SetActive(MissionMinimalInformationText.GetComponent<NormalMaterial>().Fading > 0);

                MisisionSpecificInformationText.GetComponent<NormalMaterial>().SetFadingByState(MisisionSpecificInformationTextTimer > 0, 4 * Time.deltaTime);
                MisisionSpecificInformationText.gameObject.SetActive(MisisionSpecificInformationText.GetComponent<NormalMaterial>().Fading > 0);

                // Timers keep falling below zero after they expire; a Show call simply overwrites
                // them.
                MissionDescriptionTextTimer -= Time.deltaTime;
                MissionMinimalInformationTextTimer -= Time.deltaTime;
                MisisionSpecificInformationTextTimer -= Time.deltaTime;

            }

        }

        /// <summary>
        /// These setters use fields that LoadMissionTexts fills only when all mission children
        /// exist, so the HUD needs the mission part. time is in seconds, counted down by
        /// UpdateMissionTexts.
        /// </summary>
        public void ShowMissionDescriptionText(string text, float time)
        {
            MissionDescriptionText.text = text;
            MissionDescriptionTextTimer = time;
        }
        public void ShowMissionMinimalInformationText(string text, float time)
        {
            MissionMinimalInformationText.text = text;
            MissionMinimalInformationTextTimer = time;
        }
        public void ShowMisisionSpecificInformationText(string text, float time)
        {
            MisisionSpecificInformationText.text = text;
            MisisionSpecificInformationTextTimer = time;
        }

        /// <summary>
        /// Reads pause, reload, resume and back-to-menu input, and keeps the options menu visible
        /// exactly while PAUSE_MODE is true. While a MainCharacter exists, it also stores the
        /// slider sensitivity in the saved configuration.
        /// </summary>
        void HandleOptions()
        {
            // pause mode
            if (Input.GetKeyDown(KeyCode.Escape) || RALNEVANCrossPlatformInputManager.GetButtonUp("Pause"))
            {
                // A full-screen ad is requested only when that object exists and the PlayerPrefs
                // flag is 0, which is also what GetInt returns for an absent key. The same check
                // runs before reloading.
                if (GameObject.Find("RevMob") != null && PlayerPrefs.GetInt("RemoveAds Spider Hero Real Gangsters Crime 3D") == 0)
                {
                    // RevmobAd
                    GameObject.Find("RevMob").GetComponent<RevMobAds>().AdmobFullScreen();
                }
                Debug.Log("Pause");
                // Escape works as a two-step toggle: the first press pauses, and a second press
                // while paused goes to the menu and clears pause instead of resuming.
                if (GenericSceneConfiguration.PAUSE_MODE)
                {
                    // Back to menu
                    if (SceneConnector.Singleton)
                        SceneConnector.Singleton.GoToMenu();
                    else Debug.Log("NOTE: There is no SceneConnector");
                    GenericSceneConfiguration.PAUSE_MODE = false;
                }
                else
                {
                    GenericSceneConfiguration.PAUSE_MODE = true;
                }
            }

            // Applied every frame after the toggle, so the menu appears in the same frame that
            // pause is set.
            OptionsMenu.gameObject.SetActive(GenericSceneConfiguration.PAUSE_MODE);


            // reload
            if (Input.GetKeyDown(KeyCode.R) || RALNEVANCrossPlatformInputManager.GetButtonUp("ReloadScene"))
            {
                Debug.Log("ReloadScene");
                if (GameObject.Find("RevMob") != null && PlayerPrefs.GetInt("RemoveAds Spider Hero Real Gangsters Crime 3D") == 0)
                {
                    // RevmobAd
                    GameObject.Find("RevMob").GetComponent<RevMobAds>().AdmobFullScreen();
                }
                // NOTE disconnect the singleton in order not call many times the method
                //  with singleton ok it will call twice but the second time Singleton 
                //  is null so it won't call again
                if (SceneConnector.Singleton)
                    SceneConnector.Singleton.GoToActualLevel();
                else SceneConnector.JustReloadActualScene();
            }
            // resume
            if (GenericSceneConfiguration.PAUSE_MODE)
                if (Input.GetKeyDown(KeyCode.Return) || RALNEVANCrossPlatformInputManager.GetButtonUp("ContinueToGame"))
                {
                    // Resume is accepted only while paused, and it just clears PAUSE_MODE without
                    // leaving the scene.
                    Debug.Log("ContinueToGame");
                    GenericSceneConfiguration.PAUSE_MODE = false;
                }

            // back menu
            if (GenericSceneConfiguration.PAUSE_MODE
                && RALNEVANCrossPlatformInputManager.GetButtonUp("BackToMenu"))
            {
                // PAUSE_MODE is static, so it is cleared here before leaving rather than left set
                // for the menu.
                Debug.Log("BackToMenu");
                GenericSceneConfiguration.PAUSE_MODE = false;
                if (SceneConnector.Singleton)
                    SceneConnector.Singleton.GoToMenu();
                else Debug.Log("NOTE: There is no SceneConnector");

            }

            // mouse sensitibity

            // no main character
            if (!MainCharacter.Singleton) return;

            // Slider values are copied into the configuration every frame. The check below calls
            // SaveConfig only when they differ from the controller's statics, so saving happens
            // once per change, not once per frame.
            ConfigSaver.Singleton.parameters.actualXSensitibity = XSensitibitySlider.value;
            ConfigSaver.Singleton.parameters.actualYSensitibity = YSensitibitySlider.value;

            if (RALNEVANFirstPersonController.XSENSITIBITY != ConfigSaver.Singleton.parameters.actualXSensitibity
                || RALNEVANFirstPersonController.YSENSITIBITY != ConfigSaver.Singleton.parameters.actualYSensitibity)
            {
                RALNEVANFirstPersonController.XSENSITIBITY = ConfigSaver.Singleton.parameters.actualXSensitibity;
                RALNEVANFirstPersonController.YSENSITIBITY = ConfigSaver.Singleton.parameters.actualYSensitibity;
                ConfigSaver.Singleton.SaveConfig();
            }
        }

        /// <summary>
        /// Write-only. Update combines it with the aiming check, so setting it false hides the
        /// crosshair in every case.
        /// </summary>
        public bool CrosshairAllowed
        {
            set { crosshairAllowed = value; }
        }

        /// <summary>
        /// Sets the strike background to full. Update then calls DecrementFading every frame while
        /// the character is alive, which fades the flash out.
        /// </summary>
        public void NewStrike()
        {
            StrokeBG.fading = 1;
        }

        /// <summary>
        /// time is in seconds. UpdateMessages counts it down and shows the text blinking until it
        /// reaches zero, and a new call replaces both the text and the time.
        /// </summary>
        public void ShowBasicMessage(string text, float time)
        {
            basicMessageCounter = time;
            BasicMessage.text = text;
        }

        public void ShowSecondaryMessage(string text, float time)
        {
            secondaryMessageCounter = time;
            SecondaryMessage.text = text;
        }

        /// <summary>
        /// The blink phase grows by deltaTime and restarts after 0.5 s, and a message is enabled
        /// only while its counter is above zero and the phase is past 0.25 s. Example:
        /// ShowBasicMessage("Go", 2) gives about four cycles over 2 s, each 0.25 s hidden and then
        /// 0.25 s shown.
        /// </summary>
        void UpdateMessages()
        {
            // blink
            BasicMessage.enabled = (basicMessageCounter > 0) && (basicMessageBlink > 0.25f);
            basicMessageBlink += Time.deltaTime;
            if (basicMessageBlink > 0.5f) basicMessageBlink = 0;
            // decrease counter
            if (basicMessageCounter <= 0f) basicMessageCounter = 0;
            // The counter is clamped at zero before it is decremented, so an idle counter sits
            // just below zero instead of running far negative.
            basicMessageCounter -= Time.deltaTime;

            // blink
            SecondaryMessage.enabled = (secondaryMessageCounter > 0f) && (secondaryMessageBlink > 0.25f);
            secondaryMessageBlink += Time.deltaTime;
            if (secondaryMessageBlink > 0.5f) secondaryMessageBlink = 0;
            // decrease counter
            if (secondaryMessageCounter <= 0f) secondaryMessageCounter = 0;
            secondaryMessageCounter -= Time.deltaTime;
        }
        /// <summary>
        /// Pause, mission and score handling run even without a main character; everything after
        /// the early return reads MainCharacter.Singleton. Life is cast to int, so 57.8 shows as
        /// 57, and bullets show as current/max, such as 12/30. Bullet time power is divided by 100,
        /// so 50 gives a fading of 0.5. While the character is alive, or autoReloadSceneOnDead is
        /// off, the countdown is reset every frame to the character's own delay. Once the character
        /// is dead with auto-reload on, the countdown falls by deltaTime and the scene reloads when
        /// it reaches zero.
        /// </summary>
        void Update()
        {
            HandleOptions();
            UpdateMissionTexts();
            UpdateScoreTexts();

            // no main character
            if (!MainCharacter.Singleton) return;

            // stroke bg
            StrokeBG.speed = 2;
            // While dead, the strike background rises every frame at speed 2. While alive it
            // falls, which also fades out a NewStrike flash.
            if (MainCharacter.Singleton.GetDeadState()) StrokeBG.IncrementFading();
            else StrokeBG.DecrementFading();

            // black bg
            BlackBG.fading = 0.7f;

            // life text
            LifeText.text = ((int)MainCharacter.Singleton.GetLife()).ToString();

            // bullet text
            BulletText.text = MainCharacter.Singleton.GetActualWeaponActualBullets().ToString() + "/" +
                MainCharacter.Singleton.GetActualWeaponMaxBullets().ToString();

            UpdateMessages();

            // Hidden when aiming in first person (aim on and the third-person camera off), or when
            // CrosshairAllowed was set false.
            bool crosshairShown = true;

            if (MainCharacter.Singleton && MainCharacter.Singleton.AimEnabled
                && !MainCharacter.Singleton.ThirdPersonCameraEnabled)
            {
                crosshairShown = false;
            }
            MainCrosshair.gameObject.SetActive(crosshairShown && crosshairAllowed);

            // bullet time
            BulletTimeIdentifier.SetFading(MainCharacter.Singleton.GetBulletTimePower() / 100f);

            // autoReload, with an option to choose
            if (MainCharacter.Singleton.autoReloadSceneOnDead && MainCharacter.Singleton.GetDeadState())
            {

                // start the counter after dead
                if (timeBeforeAutoReloadSceneOnDead <= 0)
                {
                    // reload the scene
                    SceneConnector.JustReloadActualScene();
                }
                // decrement in the counter
                timeBeforeAutoReloadSceneOnDead -= Time.deltaTime;
            }
            else
            {
                // stop the counter, don't start yet
                timeBeforeAutoReloadSceneOnDead = MainCharacter.Singleton.timeBeforeAutoReloadSceneOnDead;
            }
        }
    }
}
