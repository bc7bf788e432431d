// The host stands in for the engine's player program. This file builds its scenes in code, as the
// engine loads them from scene files: only the objects, names, tags, components and inspector links
// that the game's scripts look up. Art is left out; the stand-in draws nothing.
// Scene 0 boots, 1 is the title, then the demo's two short levels: its build ends there.
using System.Collections.Generic;
using Castle;
using UnityEngine;

namespace Host
{
    public static class Scenes
    {
        // The title's menus lie on this plane, below the Main Camera at y = 17 looking down; Osy is at y = 0.
        const float MenuY = 5;

        /// <summary>Registers the demo build's scenes in build order: boot, title, then its levels up to
        /// GlobalUtils.demoModeLevelLimit. boot: "" (LoadScene1), "resolution" or "sign-in".</summary>
        public static void Register(string boot)
        {
            Engine.RegisterScene("Boot", () => Boot(boot));
            Engine.RegisterScene("LVL_TITLE", Title);
            Engine.RegisterScene("LVL_01", () => TutorialZone(Level(new[] { new Vector3(4, 0, 0), new Vector3(4, 0, 4), new Vector3(0, 0, 4) },
                new Vector3(-5, 0, 0), new Vector3(0, 0, -4), new Vector3(-5, 0, -5)), Vector3.zero));
            Engine.RegisterScene("LVL_02", () =>
            {
                LevelManager level = Level(new[] { new Vector3(-4, 0, 0), new Vector3(-4, 0, -4) },
                    new Vector3(5, 0, 0), new Vector3(0, 0, 4), new Vector3(0, 0, -5));
                MovableCrystal(level, new Vector3(-2, 0, 0));
                ParticleVent(new Vector3(-4, 0, 4));
            });
        }

        /// <summary>Every boot sets up CastleSetup, once per run: CastleSetup.get() and its connection serve the
        /// title and the levels.</summary>
        static void Boot(string boot)
        {
            CastleSetup setup = AddCastleSetup(new GameObject("Managers"));
            if (boot == "resolution")
            {
                new GameObject("AutoResolution").AddComponent<AutoResolutionStartup>();
            }
            else if (boot == "sign-in")
            {
                // The window manager starts first: the sign-in screen needs its viewport. SableHelper takes the
                // steps that follow a good sign-in.
                GameObject managers = setup.gameObject;
                cuiWindowManager_Unity windows = managers.AddComponent<cuiWindowManager_Unity>();
                managers.AddComponent<SableHelper>();
                SableAuthStartup auth = managers.AddComponent<SableAuthStartup>();
                auth.setup = setup;
                auth.windowMgr = windows;
            }
            else
            {
                new GameObject("LoadScene1").AddComponent<LoadScene1>();
            }
        }

        static CastleSetup AddCastleSetup(GameObject managers)
        {
            CastleSetup setup = managers.AddComponent<CastleSetup>();
            setup.connectAPI = cmConfiguration.ServerType.SABLEv2;
            setup.applicationStub = "osy";
            setup.EventPriorityThreshold = cmEvent.EventPriority.MID;
            return setup;
        }

        /// <summary>The scene's managers, made first so that Global wakes before the scripts that read it.</summary>
        static Global Managers()
        {
            GameObject managers = new GameObject("Managers");
            managers.AddComponent<AudioSource>().loop = true;
            Global global = managers.AddComponent<Global>();
            global.music = new[] { (AudioClip)Resources.Load("Sounds/Music1"), (AudioClip)Resources.Load("Sounds/Music2") };
            managers.AddComponent<SableHelper>();
            managers.AddComponent<metricManager>();
            managers.AddComponent<cuiWindowManager_Unity>();
            return global;
        }

        // ---- the title ----

        static void Title()
        {
            Global global = Managers();
            global.gameObject.AddComponent<AchievementManager>();
            Camera mainCamera = MainCamera();
            Controls osy = Osy();
            mainCamera.GetComponent<CameraSmoothFollow>().osyTransform = osy.transform;
            mainCamera.GetComponent<CameraSmoothFollow>().controls = osy;
            GameObject uiCamera = UICamera();
            Hud(uiCamera.GetComponent<Camera>());
            osy.cam = mainCamera;
            osy.UIcam = uiCamera.GetComponent<Camera>();
            WaterTiler(mainCamera);
            Respawn();

            GameObject menu = new GameObject("Menu");
            MenuManager manager = menu.AddComponent<MenuManager>();
            osy.menuManager = manager;
            manager.camAnim = mainCamera.GetComponent<MainMenuCamAnim>();
            manager.uiCam = uiCamera;
            manager.mainMenuParent = StartMenu(menu.transform, manager);
            manager.levelSelectParent = LevelSelect(menu.transform, manager);
            manager.audioSettingsParent = AudioMenu(menu.transform, manager, mainCamera, global.audio);
            manager.extrasParent = ControlsMenu(menu.transform, osy);
            manager.deleteDataParent = YesNo(menu.transform, manager);
            manager.BuyGameParent = BuyMenu(menu.transform);
            manager.SableLoginParent = SignIn(menu.transform);
            manager.creditsParent = Hidden("Credits", menu.transform);
            manager.aboutParent = Hidden("About", menu.transform);
            manager.osyParent = Hidden("Osy", menu.transform);
            manager.iBookParent = Hidden("iBook", menu.transform);
        }

        static Camera MainCamera()
        {
            GameObject go = Obj("Main Camera", null, new Vector3(0, 17, 0));
            go.tag = "MainCamera";
            go.transform.rotation = Quaternion.Euler(90, 0, 0);
            Camera camera = go.AddComponent<Camera>();
            go.AddComponent<CameraSmoothFollow>();
            // The background far below, carried by the camera; its texture scrolls as the camera moves.
            uvCameraScrolling background = Obj("Background", go.transform, new Vector3(0, -80, 0)).AddComponent<uvCameraScrolling>();
            background.gameObject.AddComponent<MeshRenderer>();
            background.scrollCam = camera;
            // The menus are seen from where the camera stands, but for the audio menu's upright sliders the
            // camera turns to look straight at them (its magnet 3).
            Transform magnet = Obj("CameraMagnet", null, go.transform.position).transform;
            magnet.rotation = go.transform.rotation;
            Transform audioMagnet = Obj("AudioCameraMagnet", null, AudioView).transform;
            go.AddComponent<MainMenuCamAnim>().magnetTransforms = new[] { magnet, magnet, magnet, audioMagnet };
            return camera;
        }

        /// <summary>Osy, the player: her body, nucleus, trail and the 15 bits she can hold.</summary>
        static Controls Osy()
        {
            GameObject go = Obj("Osy_sphere", null, Vector3.zero);
            go.tag = "Player";
            go.AddComponent<Rigidbody>().useGravity = false;
            CapsuleCollider capsule = go.AddComponent<CapsuleCollider>();
            capsule.radius = 1;
            capsule.height = 2;
            AudioSource audio = go.AddComponent<AudioSource>();
            go.AddComponent<SetSFXVolume>();
            ParticleEmitter pop = go.AddComponent<ParticleEmitter>();
            OsyParticleManager particles = go.AddComponent<OsyParticleManager>();
            particles.waterParticlePrefab = Prefab("OsyWaterQuad", typeof(MeshRenderer));
            particles.myAudioSource = audio;
            Controls controls = go.AddComponent<Controls>();
            controls.osyMaterial = new Material((Shader)null);
            controls.popEmitter = pop;
            go.AddComponent<OsyWakeSFX>().myAudioSource = go.AddComponent<AudioSource>();
            Obj("solidOsy", go.transform, Vector3.zero).AddComponent<MeshRenderer>();
            Obj("OsyNucleus", go.transform, Vector3.zero).AddComponent<MeshRenderer>();
            controls.trail = Obj("trailAnim", go.transform, Vector3.zero);
            controls.trail.AddComponent<MeshRenderer>();
            controls.virtualJoystickMesh = Obj("Joystick", go.transform, Vector3.zero);
            for (int i = 0; i < controls.osyParticleArray.Length; i++)
            {
                GameObject bit = Obj("bit" + i, go.transform, Vector3.zero);
                bit.AddComponent<MeshRenderer>();
                Obj("solvatedWater", bit.transform, Vector3.zero).AddComponent<MeshRenderer>();
                controls.osyParticleArray[i] = bit;
                controls.particleScriptArray[i] = bit.AddComponent<ParticleLookAtStar>();
            }
            return controls;
        }

        /// <summary>The UI camera, kept across loads, with the loading splash, its black backdrop and the tutorial
        /// text. It stands apart, looking along +z, so that the HUD in front of it meets only its rays.</summary>
        static GameObject UICamera()
        {
            GameObject go = Obj("UI Camera", null, new Vector3(1000, 0, 0));
            go.tag = "UI Camera";
            Camera camera = go.AddComponent<Camera>();
            camera.orthographic = true;
            camera.depth = 1;
            Vector3 front = go.transform.position + new Vector3(0, 0, 5);
            Obj("Cube", go.transform, front).AddComponent<MeshRenderer>().enabled = false;
            Obj("black", go.transform, front).AddComponent<MeshRenderer>().enabled = false;
            TextMesh tutorial = Text("TutorialText", go.transform, front, "");
            tutorial.tag = "tutorialText";
            tutorial.renderer.enabled = false;
            return go;
        }

        /// <summary>A scene's HUD, in front of the UI camera: the star counter, the +/- and pause buttons and the
        /// pause menu, which Global looks up in each scene.</summary>
        static void Hud(Camera uiCamera)
        {
            Vector3 front = uiCamera.transform.position + new Vector3(0, 0, 5);
            Transform hud = Obj("HUD", null, front).transform;
            GameObject star = Obj("StarIcon", hud, front + new Vector3(-6, 4, 0));
            star.tag = "star";
            star.AddComponent<MeshRenderer>();
            Text("Counter", star.transform, star.transform.position, "");
            GameObject buttons = Obj("Buttons", hud, front);
            buttons.AddComponent<DVDMenu>().menuCamera = uiCamera;
            // For the mouse and touch only: out of the keyboard's navigation.
            DVDMenuItem plus = Item("plus", buttons.transform, front + new Vector3(6, 4, 0), "");
            plus.gameObject.AddComponent<AddSubParticleDMISelect>().addBit = true;
            DVDMenuItem minus = Item("minus", buttons.transform, front + new Vector3(6, 3, 0), "");
            minus.gameObject.AddComponent<AddSubParticleDMISelect>();
            DVDMenuItem pause = Item("pause", buttons.transform, front + new Vector3(6, -4, 0), "");
            pause.gameObject.AddComponent<PauseButtonDMISelect>();
            plus.addToMenuNavTable = minus.addToMenuNavTable = pause.addToMenuNavTable = false;
            GameObject pauseMenu = Obj("PauseMenu", hud, front);
            pauseMenu.AddComponent<DVDMenu>().menuCamera = uiCamera;
            Obj("ControlLayout", pauseMenu.transform, front);
            Text("Paused", pauseMenu.transform, front + new Vector3(0, 3, 0), "PAUSED");
            Item("Resume", pauseMenu.transform, front + new Vector3(0, 1, 0), "RESUME").gameObject.AddComponent<PauseButtonDMISelect>();
            Item("MainMenu", pauseMenu.transform, front + new Vector3(0, -1, 0), "MAIN MENU").gameObject.AddComponent<PauseMainMenuButtonDMISelect>();
        }

        static GameObject StartMenu(Transform menu, MenuManager manager)
        {
            GameObject parent = Obj("StartMenu", menu, Vector3.zero);
            parent.AddComponent<DVDMenu>();
            Item("Continue", parent.transform, Row(0), "").gameObject.AddComponent<MainMenuContinueButton>().manager = manager;
            Transition(parent.transform, Row(1), "LEVEL SELECT", manager, MenuManager.Menus.LevelSelect);
            Transition(parent.transform, Row(2), "AUDIO", manager, MenuManager.Menus.Audio);
            Transition(parent.transform, Row(3), "CONTROLS", manager, MenuManager.Menus.Extras);
            Transition(parent.transform, Row(4), "CLEAR DATA", manager, MenuManager.Menus.ClearData).gameObject.AddComponent<CheckForSave>();
            Link(parent.transform, Row(5), "WEB SITE", "https://example.com/", "Open Link", "Open the web site in your browser?");
            Transition(parent.transform, Row(6), "BUY", manager, MenuManager.Menus.Buy);
            Transition(parent.transform, Row(7), "", manager, MenuManager.Menus.SABLELogin).gameObject.AddComponent<SableLoginStateTextMesh>();
            VersionLabel(parent.transform);
            return parent;
        }

        /// <summary>The version label, pinned to the screen's bottom right corner on the menu plane.</summary>
        static void VersionLabel(Transform menu)
        {
            GameObject label = Text("Version", menu, new Vector3(0, MenuY, 0), "").gameObject;
            label.AddComponent<AutoVersionTextMesh>();
            AnchorToScreen anchor = label.AddComponent<AnchorToScreen>();
            anchor.horizontalAnchor = AnchorToScreen.HorizontalPositions.Right;
            anchor.verticalAnchor = AnchorToScreen.VerticalPositions.Bottom;
            anchor.screenPlane = AnchorToScreen.ScreenPlane.XZ;
            anchor.worldOffsetX = -2;
            anchor.worldOffsetY = -0.5f;
        }

        static GameObject LevelSelect(Transform menu, MenuManager manager)
        {
            GameObject parent = Hidden("LevelSelect", menu);
            DVDMenu dvdMenu = parent.AddComponent<DVDMenu>();
            GameObject button = new GameObject("LevelButton", typeof(MeshRenderer), typeof(TextMesh), typeof(DVDMenuItem));
            SelectLevelDMISelect select = button.AddComponent<SelectLevelDMISelect>();
            select.lockIcon = Obj("lockIcon", button.transform, Vector3.zero);
            select.lockIcon.AddComponent<MeshRenderer>();
            LevelSelectDMIHover hover = button.AddComponent<LevelSelectDMIHover>();
            hover.lvlData = select;
            hover.hoverObj = Text("hover", button.transform, new Vector3(3.5f, 0, 0), "<").gameObject;
            Engine.MakeAsset(button);

            ScrollBox scrollBox = Obj("ScrollBox", parent.transform, Vector3.zero).AddComponent<ScrollBox>();
            DynamicLevelMenu levels = Obj("Levels", parent.transform, Row(0)).AddComponent<DynamicLevelMenu>();
            levels.levelButtonPrefab = button;
            levels.buttonYOffset = RowStep;
            levels.darkMaterial = new Material((Shader)null);
            levels.menuManager = manager;
            levels.scrollBox = scrollBox;
            levels.dvdMenu = dvdMenu;
            LevelListData list = parent.AddComponent<LevelListData>();
            list.lvlNames = new[] { "First Drop", "Second Drop", "Third Drop" };
            list.dynLvlMenu = levels;
            manager.lvlListData = list;
            Back(parent.transform);
            return parent;
        }

        /// <summary>Where the camera looks from, along +z, at the audio menu, which stands upright 10 units ahead.</summary>
        static readonly Vector3 AudioView = new Vector3(0, 50, 0);

        /// <summary>Audio menu rows from the top of the screen down, on its upright plane.</summary>
        static Vector3 AudioRow(int row) { return AudioView + new Vector3(0, 3.5f - row * 1.2f, 10); }

        static GameObject AudioMenu(Transform menu, MenuManager manager, Camera camera, AudioSource musicSource)
        {
            GameObject parent = Hidden("Audio", menu);
            parent.AddComponent<DVDMenu>();
            Text("MusicLabel", parent.transform, AudioRow(0) + new Vector3(-3, 0, 0), "MUSIC");
            Text("FXLabel", parent.transform, AudioRow(0) + new Vector3(3, 0, 0), "EFFECTS");
            VerticalSlider music = Slider("MusicSlider", parent.transform, AudioRow(3) + new Vector3(-3, 0, 0), camera);
            VerticalSlider fx = Slider("FXSlider", parent.transform, AudioRow(3) + new Vector3(3, 0, 0), camera);
            AudioOptions options = Obj("AudioOptions", parent.transform, Vector3.zero).AddComponent<AudioOptions>();
            options.musicSlider = music;
            options.fxSlider = fx;
            options.musicTxt = Text("MusicVolume", parent.transform, AudioRow(1) + new Vector3(-3, 0, 0), "");
            options.fxTxt = Text("FXVolume", parent.transform, AudioRow(1) + new Vector3(3, 0, 0), "");
            options.musicAudioSource = musicSource;
            options.fxAudioSource = options.fxTxt.gameObject.AddComponent<AudioSource>();
            Transition(parent.transform, AudioRow(5), "CLEAR DATA", manager, MenuManager.Menus.ClearData);
            Back(parent.transform).transform.position = AudioRow(6);
            return parent;
        }

        /// <summary>An upright slider: a track 2 units tall and a handle that the mouse drags along it.</summary>
        static VerticalSlider Slider(string name, Transform parent, Vector3 position, Camera camera)
        {
            VerticalSlider slider = Obj(name, parent, position).AddComponent<VerticalSlider>();
            slider.cam = camera;
            slider.trackLine = Obj("trackLine", slider.transform, position);
            slider.trackLine.AddComponent<MeshRenderer>();
            slider.trackLine.transform.localScale = new Vector3(0.2f, 2, 0.2f);
            slider.handle = Obj("handle", slider.transform, position);
            slider.handle.AddComponent<MeshRenderer>();
            slider.handle.AddComponent<BoxCollider>().size = new Vector3(1, 0.4f, 0.4f);
            return slider;
        }

        /// <summary>The controls menu: the mobile control styles, which ControlMenuDisplay hides on this platform.</summary>
        static GameObject ControlsMenu(Transform menu, Controls osy)
        {
            GameObject parent = Hidden("Controls", menu);
            parent.AddComponent<DVDMenu>();
            ControlMenuDisplay display = parent.AddComponent<ControlMenuDisplay>();
            Text("Keys", parent.transform, Row(0), "ARROWS MOVE  A ADDS A BIT  S REMOVES A BIT  ESCAPE PAUSES");
            display.mobileControlsParent = Obj("MobileControls", parent.transform, Vector3.zero);
            GameObject selected = Obj("SelectedCrystal", display.mobileControlsParent.transform, Row(2));
            display.touch = MobileControl(display.mobileControlsParent.transform, Row(2), "TOUCH", Controls.MobileControlType.Tap, osy, selected);
            display.tilt = MobileControl(display.mobileControlsParent.transform, Row(3), "TILT", Controls.MobileControlType.Tilt, osy, selected);
            display.joystick = MobileControl(display.mobileControlsParent.transform, Row(4), "JOYSTICK", Controls.MobileControlType.Joystick, osy, selected);
            Back(parent.transform);
            return parent;
        }

        static GameObject MobileControl(Transform parent, Vector3 position, string label, Controls.MobileControlType type, Controls osy, GameObject selected)
        {
            ControlsMenuDMISelect item = Item(label, parent, position, label).gameObject.AddComponent<ControlsMenuDMISelect>();
            item.osyControls = osy;
            item.mobileControl = type;
            item.selectedCrystal = selected;
            item.togglePos = item.gameObject;
            return item.gameObject;
        }

        /// <summary>The yes/no prompt, for clearing the saved data and for opening a link.</summary>
        static GameObject YesNo(Transform menu, MenuManager manager)
        {
            GameObject parent = Hidden("YesNoPrompt", menu);
            parent.AddComponent<DVDMenu>();
            YesNoPrompt prompt = parent.AddComponent<YesNoPrompt>();
            prompt.titleText3D = Text("Title", parent.transform, Row(0), "");
            prompt.messageText3D = Text("Message", parent.transform, Row(1), "");
            prompt.messageWrapText = prompt.messageText3D.gameObject.AddComponent<WrapText>();
            prompt.messageWrapText.textMesh = prompt.messageText3D;
            prompt.yesDMI = Item("Yes", parent.transform, Row(3), "YES");
            prompt.noDMI = Item("No", parent.transform, Row(4), "NO");
            manager.ynPrompt = prompt;
            return parent;
        }

        static GameObject BuyMenu(Transform menu)
        {
            GameObject parent = Hidden("Buy", menu);
            parent.AddComponent<DVDMenu>();
            Text("BuyTitle", parent.transform, Row(0), "THE DEMO ENDS HERE");
            Link(parent.transform, Row(2), "BUY THE GAME", "https://example.com/buy", "Buy", "Open the store page in your browser?");
            Back(parent.transform);
            return parent;
        }

        /// <summary>Sign-in to the learning platform: email and password boxes, log in, forgot password, log out.</summary>
        static GameObject SignIn(Transform menu)
        {
            GameObject parent = Hidden("SignIn", menu);
            parent.AddComponent<DVDMenu>();
            SableDVDMenu sable = parent.AddComponent<SableDVDMenu>();
            sable.loginControlsParent = Obj("LoginControls", parent.transform, Vector3.zero);
            Transform login = sable.loginControlsParent.transform;
            Text("EmailLabel", login, Row(0) + new Vector3(-5, 0, 0), "EMAIL");
            sable.email = TextBox("Email", login, Row(0), false);
            Text("PasswordLabel", login, Row(1) + new Vector3(-5, 0, 0), "PASSWORD");
            sable.password = TextBox("Password", login, Row(1), true);
            sable.loginButtonDVDMI = Item("LogIn", login, Row(2), "LOG IN");
            sable.forgotPasswordButtonDVDMI = Item("ForgotPassword", login, Row(3), "FORGOT PASSWORD");
            sable.logoutControlsParent = Hidden("LogoutControls", parent.transform);
            sable.logoutButtonDVDMI = Item("LogOut", sable.logoutControlsParent.transform, Row(2), "LOG OUT");
            sable.statusText = Text("Status", parent.transform, Row(4), "");
            sable.retryStatusText = Text("RetryStatus", parent.transform, Row(5), "");
            sable.backButton = Back(parent.transform);
            return parent;
        }

        static TextBoxDMISelect TextBox(string name, Transform parent, Vector3 position, bool isPassword)
        {
            DVDMenuItem item = Item(name, parent, position, "");
            TextBoxDMISelect box = item.gameObject.AddComponent<TextBoxDMISelect>();
            box.menuItem = item;
            box.isPassword = isPassword;
            return box;
        }

        static TransitionMenuDMISelect Transition(Transform parent, Vector3 position, string label, MenuManager manager, MenuManager.Menus to)
        {
            TransitionMenuDMISelect item = Item(label, parent, position, label).gameObject.AddComponent<TransitionMenuDMISelect>();
            item.menuManager = manager;
            item.menu = to;
            return item;
        }

        static void Link(Transform parent, Vector3 position, string label, string url, string title, string message)
        {
            urlDMISelect link = Item(label, parent, position, label).gameObject.AddComponent<urlDMISelect>();
            link.standaloneURL = url;
            link.standaloneYesNoTitle = title;
            link.standaloneYesNoMessage = message;
        }

        static GameObject Back(Transform parent)
        {
            GameObject back = Item("Back", parent, Row(8), "BACK").gameObject;
            back.AddComponent<BackButtonDMISelect>();
            return back;
        }

        // ---- the levels ----

        /// <summary>A level around the respawn point at the origin: its stars, a death crystal, an oxygen vent
        /// and a pure-water zone, each a few units away on Osy's plane.</summary>
        static LevelManager Level(Vector3[] stars, Vector3 crystal, Vector3 vent, Vector3 pureWater)
        {
            LevelManager level = LevelBase();
            List<Transform> coins = new List<Transform>();
            foreach (Vector3 position in stars)
            {
                GameObject star = Obj("Star", null, position);
                star.AddComponent<MeshRenderer>();
                star.AddComponent<SphereCollider>().isTrigger = true;
                star.AddComponent<CoinTrigger>().coinNum = coins.Count;
                coins.Add(star.transform);
            }
            level.nonStaticCoinList = coins.ToArray();
            CrystalColours(level, Trigger("DeathCrystal", crystal).AddComponent<DeathCrystalTrigger>());
            Bubbles(Trigger("OxyVent", vent).AddComponent<OxyventTrigger>());
            GameObject water = Trigger("PureWater", pureWater);
            water.tag = "pureWater";
            water.AddComponent<ParticleTargetTrigger>().pureWater = true;
            return level;
        }

        /// <summary>The level's Palette, on its LevelManager, colours its death crystal material; the crystal copies that
        /// colour to its own material and light, and turns the light off while it is out of sight.</summary>
        static void CrystalColours(LevelManager level, DeathCrystalTrigger crystal)
        {
            Palette palette = level.gameObject.AddComponent<Palette>();
            palette.deathCrystalMaterial = new Material((Shader)null);
            palette.deathCrystalColor = new Color(0.9f, 0.2f, 0.4f);
            palette.ambientLightColor = new Color(0.3f, 0.3f, 0.4f);
            Light light = crystal.gameObject.AddComponent<Light>();
            GrabPalletteColor grab = crystal.gameObject.AddComponent<GrabPalletteColor>();
            grab.matToCopy = palette.deathCrystalMaterial;
            grab.myLight = true;
            grab.myMaterial = true;
            crystal.gameObject.AddComponent<DisableIfInvisible>().componentsToDisable = new Behaviour[] { light };
        }

        /// <summary>The oxygen vent's bubbles: a particle system on a child of the vent that plays while it is in sight,
        /// left out at the lowest quality.</summary>
        static void Bubbles(OxyventTrigger vent)
        {
            GameObject bubbles = Obj("Bubbles", vent.transform, vent.transform.position);
            bubbles.AddComponent<MeshRenderer>();
            bubbles.AddComponent<ParticleSystem>();
            bubbles.AddComponent<ParticleSystemPlayOnVisible>();
            bubbles.AddComponent<DisableOnLowestQualitySetting>();
        }

        /// <summary>A zone that shows a tutorial text while Osy is inside it, armed again at each respawn.</summary>
        static void TutorialZone(LevelManager level, Vector3 position)
        {
            GameObject zone = Obj("TutorialZone", null, position);
            BoxCollider box = zone.AddComponent<BoxCollider>();
            box.size = new Vector3(4, 2, 4);
            box.isTrigger = true;
            TutorialTrigger trigger = zone.AddComponent<TutorialTrigger>();
            trigger.tutorialText = "Move Osy with the arrow keys and take every star.";
            MobileControlTutorialText mobile = zone.AddComponent<MobileControlTutorialText>();
            mobile.touchTut = "Touch where Osy should go and take every star.";
            mobile.tiltTut = "Tilt to move Osy and take every star.";
            mobile.joystickTut = "Drag the joystick to move Osy and take every star.";
            level.tutorialTriggers = new[] { trigger };
        }

        /// <summary>A crystal that Osy can push.</summary>
        static void MovableCrystal(LevelManager level, Vector3 position)
        {
            GameObject crystal = Obj("MovableCrystal", null, position);
            crystal.AddComponent<MeshRenderer>();
            crystal.AddComponent<BoxCollider>();
            crystal.AddComponent<Rigidbody>().drag = 5;
            crystal.AddComponent<MovableCrystal>();
            level.LevelHasMovableCrystals = true;
        }

        /// <summary>A particle vent: over it, Osy's surroundings hold more bits, and the first time she comes
        /// it releases bits from its mouth (its first child, seen by its renderer).</summary>
        static void ParticleVent(Vector3 position)
        {
            GameObject vent = Obj("ParticleVent", null, position);
            SphereCollider sphere = vent.AddComponent<SphereCollider>();
            sphere.isTrigger = true;
            sphere.radius = 2;
            vent.AddComponent<AudioSource>();
            vent.AddComponent<ParticleTargetTrigger>().newParticleTarget = 3;
            ParticleVentParticleSpawner spawner = vent.AddComponent<ParticleVentParticleSpawner>();
            spawner.numParticles = 3;
            spawner.spawnTransform = Obj("VentMouth", vent.transform, position).transform;
            spawner.spawnTransform.gameObject.AddComponent<MeshRenderer>();
        }

        /// <summary>What every level holds: its managers, HUD and water tiler, the respawn point
        /// and the LevelManager (Osy and the cameras are kept from the title).</summary>
        static LevelManager LevelBase()
        {
            Managers();
            Hud(GameObject.FindWithTag("UI Camera").GetComponent<Camera>());
            WaterTiler(Camera.main);
            Respawn();
            LevelManager level = new GameObject("LevelManager").AddComponent<LevelManager>();
            level.bitPrefab = BitPrefab();
            level.pauseCamTrans = Obj("PauseCamera", null, new Vector3(0, 30, 0)).transform;
            level.tutorialTriggers = new TutorialTrigger[0];
            return level;
        }

        /// <summary>A bit of the level's pool, as the vents release them: a body, the water shell it shows once
        /// solvated, and its sound; pure water takes it.</summary>
        static GameObject BitPrefab()
        {
            GameObject bit = new GameObject("Bit", typeof(MeshRenderer), typeof(Rigidbody), typeof(SphereCollider), typeof(AudioSource), typeof(ParticleCheckIfInPureWater));
            bit.GetComponent<SphereCollider>().radius = 0.2f;
            UnsolvatedEnviroParticle particle = bit.AddComponent<UnsolvatedEnviroParticle>();
            particle.solvatedWater = Obj("solvatedWater", bit.transform, Vector3.zero);
            particle.solvatedWater.AddComponent<MeshRenderer>();
            return Engine.MakeAsset(bit);
        }

        static GameObject Trigger(string name, Vector3 position)
        {
            GameObject go = Obj(name, null, position);
            go.AddComponent<MeshRenderer>();
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.size = new Vector3(2, 2, 2);
            box.isTrigger = true;
            return go;
        }

        static void Respawn()
        {
            Obj("Respawn", null, Vector3.zero).tag = "Respawn";
        }

        /// <summary>The water around Osy, in tiles copied from a prefab; the kept Main Camera's follower tells it
        /// when to add and remove tiles, and where Osy is.</summary>
        static void WaterTiler(Camera mainCamera)
        {
            GameObject go = new GameObject("WaterParticleSystemTiler");
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            WaterParticleSystemTiler tiler = go.AddComponent<WaterParticleSystemTiler>();
            tiler.camSmoothFollow = mainCamera.GetComponent<CameraSmoothFollow>();
            tiler.osyTransform = tiler.camSmoothFollow.osyTransform;
            tiler.waterParticleSystemPrefab = Prefab("WaterTile", typeof(ParticleSystem), typeof(MeshFilter), typeof(MeshRenderer), typeof(Solvation));
            tiler.waterParticleQuadPrefab = Prefab("WaterQuad", typeof(MeshFilter), typeof(MeshRenderer));
        }

        // ---- helpers ----

        const float RowStep = 1.4f;

        /// <summary>Menu rows from the top of the screen down, on the menu plane.</summary>
        static Vector3 Row(int row) { return new Vector3(0, MenuY, 5.6f - row * RowStep); }

        static GameObject Obj(string name, Transform parent, Vector3 position)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent;
            go.transform.position = position;
            return go;
        }

        static GameObject Hidden(string name, Transform parent)
        {
            GameObject go = Obj(name, parent, Vector3.zero);
            go.SetActive(false);
            return go;
        }

        /// <summary>A prefab: an object out of the scene, only copied by Instantiate.</summary>
        static GameObject Prefab(string name, params System.Type[] components)
        {
            return Engine.MakeAsset(new GameObject(name, components));
        }

        static TextMesh Text(string name, Transform parent, Vector3 position, string text)
        {
            GameObject go = Obj(name, parent, position);
            go.AddComponent<MeshRenderer>();
            TextMesh mesh = go.AddComponent<TextMesh>();
            mesh.text = text;
            return mesh;
        }

        /// <summary>A menu item: its label, a collider for the mouse, and a "hover" mark "&lt;" shown while it is the menu's current item.</summary>
        static DVDMenuItem Item(string name, Transform parent, Vector3 position, string label)
        {
            GameObject go = Text(name, parent, position, label).gameObject;
            go.AddComponent<BoxCollider>().size = new Vector3(6, 1, 1);
            DVDMenuItem item = go.AddComponent<DVDMenuItem>();
            go.AddComponent<MenuDMIHover>().hoverObj = Text("hover", go.transform, position + new Vector3(3.5f, 0, 0), "<").gameObject;
            return item;
        }
    }
}
