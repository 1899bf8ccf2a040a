// The Menu scene's camera-path screens: the credits, the shack's findings (collectibles shelf, evidence wall, drawings) and the cabin's lost items,
// each with the PathManager paths its CameraMover follows (the camera's, and its focus's that the camera looks at).
using System;
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.UI;
using static Wick.Host.Build;

namespace Wick.Host
{
	public static partial class MenuScene
	{
		/// <summary>
		/// Both the scrolling text body and its shadow are filled from this one string, so an edit
		/// here changes both and keeps them matching.
		/// </summary>
		const string CREDITS =
			"WICK\n\nA game by Hellbent Games\n\nDesign\nProgramming\nArt\nSound\n\nThank you for playing";

		// The credits: the camera's path out to the scrolling text and back, and the WickBUTTon once it is unlocked.
		static void Credits()
		{
			// The CreditsMenu added to this root under the shared 3D UI object is what every
			// following line configures.
			GameObject root = UI("CreditsMenu", s3DUI);
			CreditsMenu credits = Add<CreditsMenu>(root);
			// The loop and the menu point at each other: the loop gets the menu here, and the menu
			// gets the loop on the next line.
			sLoop.mCreditsMenu = credits;
			credits.m_FELoop = sLoop;
			credits.m_MainMenuCanvasGroup = sLoop.mMainMenuCanvasGroup;
			credits.m_TMProScrollingTextBody = Text("CreditsText", root, CREDITS);
			credits.m_TMProScrollingShadowBody = Text("CreditsShadow", root, CREDITS);
			credits.m_TMProScrollingTextBody.transform.position = new Vector3(10.0f, 2.0f, 16.0f);
			// The shadow sits 0.02 to the right, 0.02 lower and 0.01 further along z than the text
			// at (10, 2, 16), so it shows as a slight offset behind it. Move both positions
			// together to keep that offset.
			credits.m_TMProScrollingShadowBody.transform.position = new Vector3(10.02f, 1.98f, 16.01f);
			credits.m_ScrollSpeed = 100.0f;
			credits.m_ScrollSpeedModifierDefault = 1.0f;
			credits.m_ScrollSpeedModifierTarget = 4.0f;
			credits.m_MainMenuFX = sMainFX;
			// The credits mist is parented under the credits lights parent, while the shack and
			// cabin mists go under the main front-end effects object.
			credits.m_CreditsParticles = new ParticleSystem[] { Mist("CreditsMist", sLoop.mCreditsScreenLightsParent) };
			credits.m_CreditsParticleIntensity = 0.6f;
			credits.m_EpilogueSelection = sLoop.mEpilogueSelection;
			credits.m_MainScreenLightsParent = sLoop.mMainScreenLightsParent;
			credits.m_CreditsScreenLightsParent = sLoop.mCreditsScreenLightsParent;
			credits.m_Main_Spotlight = sMainSpotlight;
			credits.m_Credits_Spotlight = sCreditsSpotlight;
			credits.m_CreditsLight_EnterFadeTime = 0.5f;
			credits.m_CreditsLight_ExitFadeTime = 0.5f;
			credits.m_CreditsLight_FadeDuration = 1.0f;
			// The button's press goes straight to the loop's WickBUTTonPressed, which is passed as
			// a method group.
			credits.m_WickButton = MenuButton("WickButton", root, sLoop.WickBUTTonPressed, "Credits/WickBUTTon");
			// The shack and cabin screens get the same camera, mover, focus and shaker, so all
			// three screens drive one shared camera rig.
			credits.m_MainCamera = sMainCamera;
			credits.m_CameraMover = sMover;
			credits.m_FocusObject = sFocus;
			credits.m_CameraShaker = sShaker;

			// The camera ends at view and its focus ends at text, 10 units further along z at the
			// same x and y. At the end the camera therefore looks straight down +z at the credits.
			Vector3 view = new Vector3(10.0f, 4.0f, 10.0f);
			Vector3 text = new Vector3(10.0f, 4.0f, 20.0f);
			Vector3 turn = new Vector3(5.0f, 3.0f, 0.0f);
			// Both camera paths pass through turn: out from MAIN_POSITION to view, and back by the
			// reverse points. Each array lists the outward path first and the return second.
			credits.m_CamPaths = new CreditsMenu.CamPath[]
			{
				CreditsPath(Path("CreditsPath_MainToCredits", sPaths, MAIN_POSITION, turn, view), 11.0f),
				CreditsPath(Path("CreditsPath_CreditsToMain", sPaths, view, turn, MAIN_POSITION), 11.0f)
			};
			// The focus paths link MAIN_FOCUS and text through different middle points, (8, 5, 16)
			// going out and (4, 3, 2) coming back. They run at 13.5, against the camera's 11.
			credits.m_FocusPaths = new CreditsMenu.CamPath[]
			{
				CreditsPath(Path("CreditsFocus_MainToCredits", sPaths, MAIN_FOCUS, new Vector3(8.0f, 5.0f, 16.0f), text), 13.5f),
				CreditsPath(Path("CreditsFocus_CreditsToMain", sPaths, text, new Vector3(4.0f, 3.0f, 2.0f), MAIN_FOCUS), 13.5f)
			};
		}

		/// <summary>
		/// Packs a path and a speed into the credits menu's CamPath with HOTween's quadratic
		/// ease-in-out. ShackPath and CabinPath below build the same thing for their own screen
		/// types.
		/// </summary>
		static CreditsMenu.CamPath CreditsPath(PathManager path, float speed)
		{
			CreditsMenu.CamPath camPath = new CreditsMenu.CamPath();
			camPath.m_Path = path;
			camPath.m_Speed = speed;
			camPath.m_LerpType = EaseType.EaseInOutQuad;
			return camPath;
		}

		// The shack: into it and back, and to the shelf of collectibles, the evidence wall and the drawings; the found ones open with their clip and transcript.
		static void Shack()
		{
			GameObject root = UI("CollectablesScreen", s3DUI);
			CollectablesScreen shack = Add<CollectablesScreen>(root);
			sLoop.mShackMenu = shack;
			shack.m_FELoopRef = sLoop;
			shack.m_MainMenuCanvasGroup = sLoop.mMainMenuCanvasGroup;
			shack.m_CameraMover = sMover;
			shack.m_MainCamera = sMainCamera;
			shack.m_NoGammaCamera = sNoGammaCamera;
			shack.m_FocusObject = sFocus;
			shack.m_CameraShaker = sShaker;
			shack.m_Vignette = sLoop.mFrontEndVignette;
			shack.m_Bloom = sLoop.mFrontEndBloom;
			shack.m_VignetteShackIntensity = 2.0f;

			// The shack building comes from the loop and is not built here; the shelf, the door
			// and the findings below are created under it.
			GameObject building = sLoop.mShack;
			shack.m_ShackBuilding = building;
			// ShelfOfCollectibles parents the shelf collectibles under this object, so it must be
			// set before that call further down.
			shack.m_ShackShelf = Obj("ShackShelf", building, new Vector3(-9.5f, 1.0f, 11.5f));
			// The door sits at BUILDING_DOOR, the same point that both shack camera paths between
			// main and shack pass through.
			shack.m_ShackDoor = Add<ShackDoor>(Obj("ShackDoor", building, BUILDING_DOOR));
			shack.m_ShackDoor.mStartClosed = true;
			shack.m_ShackDoor_OpenDoorTimer = 0.5f;
			shack.m_ShackDoor_CloseDoorTimer = 1.0f;
			shack.m_ShackFogStartDist = 2.0f;
			shack.m_ParticlesNearShack = new ParticleSystem[] { Mist("ShackMist", sMainFX) };

			// All the shack's lights hang under the loop's shack lights parent; the cabin instead
			// creates its own parent.
			GameObject lights = sLoop.mShackScreenLightsParent;
			shack.m_MainScreenLightsParent = sLoop.mMainScreenLightsParent;
			shack.m_ShackScreenLightsParent = lights;
			shack.m_Main_Spotlight = sMainSpotlight;
			shack.m_Shack_Spotlight1 = Lamp("Shack_Spotlight1", lights, new Vector3(-9.0f, 3.0f, 10.0f), 1.5f);
			shack.m_Shack_Spotlight2 = Lamp("Shack_Spotlight2", lights, new Vector3(-7.0f, 3.0f, 10.0f), 1.5f);
			shack.m_Shack_PointLight = Lamp("Shack_PointLight", lights, BUILDING_INSIDE, 1.0f);
			shack.m_Shack_PointLight_CollectibleIntensity = 0.4f;
			shack.m_Shack_ObjectPointLight = Lamp("Shack_ObjectPointLight", lights, BUILDING_WALL, 1.0f);
			// Unlike the lamps above, this object is created with false as its active flag.
			shack.m_Shack_ObjectBackTexture = Obj("Shack_ObjectBackTexture", lights, false);
			shack.m_ShackLight_EnterFadeTime = 0.5f;
			shack.m_ShackLight_ExitFadeTime = 0.5f;
			shack.m_ShackLight_FadeDuration = 1.0f;
			shack.m_ShackUIEnterFadeTime = 1.0f;
			shack.m_ShackUIExitFadeTime = 0.2f;
			shack.m_ShackUIFadeTime = 0.5f;
			shack.m_TranscriptBGFadeTime = 0.5f;
			shack.m_ShackMusicLevel = 0.5f;
			shack.m_ShackMusicFadeTime = 1.0f;

			// The tabs to the three views.
			shack.m_Shack3DUITextCanvasGroup = Group("ShackTabs", root);
			GameObject tabs = shack.m_Shack3DUITextCanvasGroup.gameObject;
			// Each tab casts its TravelState to int for SetNextState. The lambdas capture shack,
			// so they act on this screen whenever they are pressed later.
			Button collectiblesTab = MenuButton("CollectiblesTab", tabs, () => shack.SetNextState((int)CollectablesScreen.TravelState.SHACK_TO_SHELF), "Findings/Collectibles");
			Button evidenceTab = MenuButton("EvidenceTab", tabs, () => shack.SetNextState((int)CollectablesScreen.TravelState.SHACK_TO_EVIDENCE), "Findings/Evidence");
			Button drawingsTab = MenuButton("DrawingsTab", tabs, () => shack.SetNextState((int)CollectablesScreen.TravelState.SHACK_TO_DRAWINGS), "Findings/Drawings");
			// Navigate takes up, down, left and right in that order, as Grid calls it. The tabs
			// therefore get no up or down link and form a ring that runs collectibles, evidence,
			// drawings and round again, in both directions.
			Navigate(collectiblesTab, null, null, drawingsTab, evidenceTab);
			Navigate(evidenceTab, null, null, collectiblesTab, drawingsTab);
			Navigate(drawingsTab, null, null, evidenceTab, collectiblesTab);
			// The collectibles tab serves both as the default selection and as the default bottom
			// selection.
			shack.m_DefaultSelectedGameObject = collectiblesTab.gameObject;
			shack.m_DefaultBottomSelection = collectiblesTab;

			// These three calls read fields set above, such as m_ShackShelf, and fill in the
			// findings. Each one also links its buttons to the back button through Grid.
			ShelfOfCollectibles(shack, root, building);
			WallOfEvidence(shack, root, building);
			WallOfDrawings(shack, root, building);

			// Each view is paired with a focus point further along +z at the same x: 3 units for
			// the shelf and the evidence, 2.5 for the drawings. At each stop the camera therefore
			// faces the wall straight on.
			Vector3 shelf = new Vector3(-9.5f, 1.5f, 9.5f);
			Vector3 evidence = new Vector3(-6.5f, 1.5f, 9.5f);
			Vector3 drawings = new Vector3(-8.0f, 2.2f, 10.0f);
			Vector3 shelfFocus = new Vector3(-9.5f, 1.2f, 12.5f);
			Vector3 evidenceFocus = new Vector3(-6.5f, 1.8f, 12.5f);
			Vector3 drawingsFocus = new Vector3(-8.0f, 2.5f, 12.5f);
			// back serves only as the middle point of the focus's return path; the cabin's return
			// path writes out the same point.
			Vector3 back = new Vector3(-4.0f, 2.0f, 0.0f);
			// The camera paths come in out-and-back pairs: main and shack first, then shelf,
			// evidence and drawings, each leaving from BUILDING_INSIDE and returning to it. The
			// focus array below keeps the same order.
			shack.m_CamPaths = new CollectablesScreen.CamPath[]
			{
				ShackPath(Path("ShackPath_MainToShack", sPaths, MAIN_POSITION, BUILDING_DOOR, BUILDING_INSIDE), 10.0f),
				ShackPath(Path("ShackPath_ShackToMain", sPaths, BUILDING_INSIDE, BUILDING_DOOR, MAIN_POSITION), 10.0f),
				ShackPath(Path("ShackPath_ShackToShelf", sPaths, BUILDING_INSIDE, shelf), 2.0f),
				ShackPath(Path("ShackPath_ShelfToShack", sPaths, shelf, BUILDING_INSIDE), 2.0f),
				ShackPath(Path("ShackPath_ShackToEvidence", sPaths, BUILDING_INSIDE, evidence), 2.0f),
				ShackPath(Path("ShackPath_EvidenceToShack", sPaths, evidence, BUILDING_INSIDE), 2.0f),
				ShackPath(Path("ShackPath_ShackToDrawings", sPaths, BUILDING_INSIDE, drawings), 2.0f),
				ShackPath(Path("ShackPath_DrawingsToShack", sPaths, drawings, BUILDING_INSIDE), 2.0f)
			};
			// The inner focus moves run at 1.5 against the camera's 2.0. The outward focus runs at
			// 9.6 and the return at 9.5, against the camera's 10.
			shack.m_FocusPaths = new CollectablesScreen.CamPath[]
			{
				ShackPath(Path("ShackFocus_MainToShack", sPaths, MAIN_FOCUS, BUILDING_INSIDE, BUILDING_WALL), 9.6f),
				ShackPath(Path("ShackFocus_ShackToMain", sPaths, BUILDING_WALL, back, MAIN_FOCUS), 9.5f),
				ShackPath(Path("ShackFocus_ShackToShelf", sPaths, BUILDING_WALL, shelfFocus), 1.5f),
				ShackPath(Path("ShackFocus_ShelfToShack", sPaths, shelfFocus, BUILDING_WALL), 1.5f),
				ShackPath(Path("ShackFocus_ShackToEvidence", sPaths, BUILDING_WALL, evidenceFocus), 1.5f),
				ShackPath(Path("ShackFocus_EvidenceToShack", sPaths, evidenceFocus, BUILDING_WALL), 1.5f),
				ShackPath(Path("ShackFocus_ShackToDrawings", sPaths, BUILDING_WALL, drawingsFocus), 1.5f),
				ShackPath(Path("ShackFocus_DrawingsToShack", sPaths, drawingsFocus, BUILDING_WALL), 1.5f)
			};
		}

		/// <summary>
		/// The same construction as CreditsPath, for the shack's CamPath type.
		/// </summary>
		static CollectablesScreen.CamPath ShackPath(PathManager path, float speed)
		{
			CollectablesScreen.CamPath camPath = new CollectablesScreen.CamPath();
			camPath.m_Path = path;
			camPath.m_Speed = speed;
			camPath.m_LerpType = EaseType.EaseInOutQuad;
			return camPath;
		}

		// The shelf: the 15 collectibles (5 rows of 3, one row a ghost child), their buttons, the one on display and its transcript.
		static void ShelfOfCollectibles(CollectablesScreen shack, GameObject root, GameObject building)
		{
			// The loop casts every index from 0 up to COUNT to the enum, so the members before
			// COUNT must be numbered 0, 1, 2 and so on, with no gaps.
			int count = (int)Collectible.COLLECTIBLETYPE.COUNT;
			shack.m_ShelfObjectsCanvasGroup = Group("ShelfObjects", root);
			shack.m_Shelf3DUITextCanvasGroup = Group("ShelfText", root);
			shack.m_Shelf3DUITitleCanvasGroup = Group("ShelfTitle", root);
			Text("ShelfTitleText", shack.m_Shelf3DUITitleCanvasGroup.gameObject, "", "Findings/Collectibles");
			shack.m_Shelf3DUIBGCanvasGroup = Group("ShelfTranscriptBG", root);
			shack.m_CollectibleDisplayTitle = Text("CollectibleTitle", shack.m_Shelf3DUIBGCanvasGroup.gameObject, "", "Findings/Collectibles");
			shack.m_CollectibleDisplayTranscript = Text("CollectibleTranscript", shack.m_Shelf3DUIBGCanvasGroup.gameObject, "", "Findings/Collectibles");
			shack.m_ShelfUIEnterFadeTime = 0.3f;
			shack.m_ShelfUIExitFadeTime = 0.2f;
			shack.m_ShelfUIFadeTime = 0.4f;

			// The shelf copies hang under the shelf object, and the display copies hang directly
			// under the building.
			shack.m_CollectiblesOnShelfParent = Obj("CollectiblesOnShelf", shack.m_ShackShelf);
			shack.m_CollectiblesOnDisplayParent = Obj("CollectiblesOnDisplay", building);
			// Slot places light position i in 3 columns around x -9.5. The point lights at z 11.0
			// and the back lights at z 11.8 sit on either side of the shelf at z 11.5.
			shack.m_Shack_CollectiblePointLightPositionsParent = Parents("CollectiblePointLightPositions", building, count, i => Obj("CollectibleLight" + i, null, Slot(i, 3, -9.5f, 11.0f)));
			shack.m_Shack_CollectibleBackLightPositionsParent = Parents("CollectibleBackLightPositions", building, count, i => Obj("CollectibleBack" + i, null, Slot(i, 3, -9.5f, 11.8f)));
			// Both arrays hold one entry per type, and the loop fills them at the same index.
			shack.m_CollectibleButtonsParents = new GameObject[count];
			Button[] buttons = new Button[count];
			for (int i = 0; i < count; i++)
			{
				Collectible.COLLECTIBLETYPE type = (Collectible.COLLECTIBLETYPE)i;
				// The shelf copy is created active and the display copy below is created inactive;
				// both carry the same type.
				Collectible onShelf = Finding<Collectible>("Shelf_" + type, shack.m_CollectiblesOnShelfParent, true);
				onShelf.mCollectibleType = type;
				onShelf.mIsFrontEndObject = true;
				// Enum ToString gives the member name, so a type named X gets the term
				// "Collectibles/X". The display copy reads this term only after it is set, so both
				// copies look up the same text.
				onShelf.mTranscriptTerm = "Collectibles/" + type;
				Collectible onDisplay = Finding<Collectible>("Display_" + type, shack.m_CollectiblesOnDisplayParent, false);
				onDisplay.mCollectibleType = type;
				onDisplay.mIsFrontEndObject = true;
				// Only the display copy gets the clip.
				onDisplay.mCollectAudio = Clip(type.ToString(), 4.0f);
				onDisplay.mTranscriptTerm = onShelf.mTranscriptTerm;

				GameObject slot = Group("Slot_" + type, shack.m_ShelfObjectsCanvasGroup.gameObject).gameObject;
				shack.m_CollectibleButtonsParents[i] = slot;
				// onShelf is declared inside the loop body, so each iteration's lambdas capture
				// their own collectible. All three handlers receive the shelf copy, not the
				// display copy.
				buttons[i] = FindingButton(slot, () => shack.CollectibleClicked(onShelf), () => shack.CollectibleHoverEnter(onShelf), () => shack.CollectibleHoverExit(onShelf));
				// The EnumComponent tags the button with its collectible type.
				Add<EnumComponent>(buttons[i].gameObject).m_CollectibleType = type;
			}
			Grid(buttons, 3);
		}

		// The evidence wall: 9 pieces (3 by 3), the one on display with its clip, title and transcript.
		static void WallOfEvidence(CollectablesScreen shack, GameObject root, GameObject building)
		{
			// The same enum rule applies as for the collectibles: the members before COUNT must
			// run from 0 with no gaps.
			int count = (int)Evidence.EVIDENCETYPE.COUNT;
			shack.m_EvidenceObjectsCanvasGroup = Group("EvidenceObjects", root);
			shack.m_Evidence3DUITextCanvasGroup = Group("EvidenceText", root);
			shack.m_Evidence3DUITitleCanvasGroup = Group("EvidenceTitle", root);
			shack.m_Evidence3DUIBGCanvasGroup = Group("EvidenceTranscriptBG", root);
			// Unlike the collectibles, these texts get no term arguments. Each piece below sets
			// its title and transcript as literal strings.
			shack.m_EvidenceDisplayTitle = Text("EvidenceTitleText", shack.m_Evidence3DUIBGCanvasGroup.gameObject);
			shack.m_EvidenceDisplayTranscript = Text("EvidenceTranscript", shack.m_Evidence3DUIBGCanvasGroup.gameObject);
			shack.m_EvidenceUIEnterFadeTime = 0.3f;
			shack.m_EvidenceUIExitFadeTime = 0.2f;
			shack.m_EvidenceUIFadeTime = 0.4f;

			shack.m_EvidenceOnWallParent = Obj("EvidenceOnWall", building);
			shack.m_EvidenceOnDisplayParent = Obj("EvidenceOnDisplay", building);
			shack.m_Shack_EvidencePointLightPositionsParent = Parents("EvidencePointLightPositions", building, count, i => Obj("EvidenceLight" + i, null, Slot(i, 3, -6.5f, 11.0f)));
			shack.m_Shack_EvidenceBackLightPositionsParent = Parents("EvidenceBackLightPositions", building, count, i => Obj("EvidenceBack" + i, null, Slot(i, 3, -6.5f, 11.8f)));
			shack.m_EvidenceButtonsParents = new GameObject[count];
			Button[] buttons = new Button[count];
			for (int i = 0; i < count; i++)
			{
				Evidence.EVIDENCETYPE type = (Evidence.EVIDENCETYPE)i;
				Evidence onWall = Finding<Evidence>("Wall_" + type, shack.m_EvidenceOnWallParent, true);
				onWall.mEvidenceType = type;
				// Numbering starts at one: index 0 gives the title "Evidence 1" and a transcript
				// beginning "Evidence 1 of".
				onWall.mTitle = "Evidence " + (i + 1);
				onWall.mTranscript = "Evidence " + (i + 1) + " of what happened in the woods.";
				Evidence onDisplay = Finding<Evidence>("Display_" + type, shack.m_EvidenceOnDisplayParent, false);
				onDisplay.mEvidenceType = type;
				onDisplay.mCollectAudio = Clip(type.ToString(), 4.0f);

				GameObject slot = Group("Slot_" + type, shack.m_EvidenceObjectsCanvasGroup.gameObject).gameObject;
				shack.m_EvidenceButtonsParents[i] = slot;
				// Each lambda captures that iteration's onWall, and the display copy gets no
				// handlers.
				buttons[i] = FindingButton(slot, () => shack.EvidenceClicked(onWall), () => shack.EvidenceHoverEnter(onWall), () => shack.EvidenceHoverExit(onWall));
				Add<EnumComponent>(buttons[i].gameObject).m_EvidenceType = type;
			}
			Grid(buttons, 3);
		}

		// The drawings: 6 (3 rows of 2), the one on display.
		static void WallOfDrawings(CollectablesScreen shack, GameObject root, GameObject building)
		{
			int count = (int)Drawing.DRAWINGTYPE.COUNT;
			shack.m_DrawingsObjectsCanvasGroup = Group("DrawingsObjects", root);
			shack.m_Drawings3DUITextCanvasGroup = Group("DrawingsText", root);
			shack.m_Drawings3DUITitleCanvasGroup = Group("DrawingsTitle", root);
			// The drawings get background and title groups but no display title or transcript
			// texts. They also add m_DrawingsFadeTime.
			shack.m_Drawings3DUIBGCanvasGroup = Group("DrawingsTranscriptBG", root);
			shack.m_DrawingsUIEnterFadeTime = 0.3f;
			shack.m_DrawingsUIExitFadeTime = 0.2f;
			shack.m_DrawingsUIFadeTime = 0.4f;
			shack.m_DrawingsFadeTime = 0.4f;

			shack.m_DrawingsOnWallParent = Obj("DrawingsOnWall", building);
			shack.m_DrawingsOnDisplayParent = Obj("DrawingsOnDisplay", building);
			// With 2 columns, Slot puts the drawings at x -8.5 and -8.0, from 2.5 high, dropping
			// 0.4 per row.
			shack.m_Shack_DrawingPointLightPositionsParent = Parents("DrawingPointLightPositions", building, count, i => Obj("DrawingLight" + i, null, Slot(i, 2, -8.0f, 11.0f)));
			shack.m_Shack_DrawingBackLightPositionsParent = Parents("DrawingBackLightPositions", building, count, i => Obj("DrawingBack" + i, null, Slot(i, 2, -8.0f, 11.8f)));
			shack.m_DrawingButtonsParents = new GameObject[count];
			Button[] buttons = new Button[count];
			for (int i = 0; i < count; i++)
			{
				Drawing.DRAWINGTYPE type = (Drawing.DRAWINGTYPE)i;
				Drawing onWall = Finding<Drawing>("Wall_" + type, shack.m_DrawingsOnWallParent, true);
				onWall.mDrawingType = type;
				// Drawings set only their type on each copy: no transcript term and no clip.
				Drawing onDisplay = Finding<Drawing>("Display_" + type, shack.m_DrawingsOnDisplayParent, false);
				onDisplay.mDrawingType = type;

				GameObject slot = Group("Slot_" + type, shack.m_DrawingsObjectsCanvasGroup.gameObject).gameObject;
				shack.m_DrawingButtonsParents[i] = slot;
				buttons[i] = FindingButton(slot, () => shack.DrawingClicked(onWall), () => shack.DrawingHoverEnter(onWall), () => shack.DrawingHoverExit(onWall));
				Add<EnumComponent>(buttons[i].gameObject).m_DrawingType = type;
			}
			// With 2 columns, Grid makes left and right swap between the pair in each row.
			Grid(buttons, 2);
		}

		// The cabin (Last Year): into it and back; the 13 lost items on its wall open with their clip and transcript once found.
		static void Cabin()
		{
			int count = (int)LostItem.LOSTITEMTYPE.COUNT;
			GameObject root = UI("LostItemsScreen", s3DUI);
			LostItemsScreen cabin = Add<LostItemsScreen>(root);
			sLoop.mLostItemsMenu = cabin;
			cabin.m_FELoopRef = sLoop;
			cabin.m_MainMenuCanvasGroup = sLoop.mMainMenuCanvasGroup;
			cabin.m_CameraMover = sMover;
			cabin.m_MainCamera = sMainCamera;
			cabin.m_NoGammaCamera = sNoGammaCamera;
			cabin.m_FocusObject = sFocus;
			cabin.m_CameraShaker = sShaker;
			cabin.m_Vignette = sLoop.mFrontEndVignette;
			cabin.m_Bloom = sLoop.mFrontEndBloom;
			cabin.m_VignetteCabinIntensity = 2.0f;
			GameObject building = sLoop.mCabin;
			cabin.m_CabinBuilding = building;
			cabin.m_CabinFogStartDist = 2.0f;
			cabin.m_ParticlesNearCabin = new ParticleSystem[] { Mist("CabinMist", sMainFX) };
			cabin.m_ParticleFadeStartTime = 0.5f;
			cabin.m_ParticleFadeExitTime = 0.5f;
			cabin.m_ParticleFadeDuration = 1.0f;

			// The cabin's lights parent is created here under the loop's front-end assets, whereas
			// the shack took an existing parent from the loop.
			GameObject lights = Obj("CabinScreenLights", sLoop.mFEAssets);
			cabin.m_MainScreenLightsParent = sLoop.mMainScreenLightsParent;
			// The shared main spotlight is passed as the shack spotlight, next to a separate main
			// cabin spotlight.
			cabin.m_MainShack_Spotlight = sMainSpotlight;
			cabin.m_MainCabin_Spotlight = sMainCabinSpotlight;
			cabin.m_CabinScreenLightsParent = lights;
			// These lamps use the same coordinates as the shack's, and the cabin shares the
			// BUILDING_INSIDE and BUILDING_WALL points as well.
			cabin.m_Cabin_Spotlight1 = Lamp("Cabin_Spotlight1", lights, new Vector3(-9.0f, 3.0f, 10.0f), 1.5f);
			cabin.m_Cabin_Spotlight2 = Lamp("Cabin_Spotlight2", lights, new Vector3(-7.0f, 3.0f, 10.0f), 1.5f);
			cabin.m_Cabin_PointLight = Lamp("Cabin_PointLight", lights, BUILDING_INSIDE, 1.0f);
			cabin.m_Cabin_ObjectPointLight = Lamp("Cabin_ObjectPointLight", lights, BUILDING_WALL, 1.0f);
			cabin.m_Cabin_ObjectBackTexture = Obj("Cabin_ObjectBackTexture", lights, false);
			cabin.m_CabinLight_EnterFadeTime = 0.5f;
			cabin.m_CabinLight_ExitFadeTime = 0.5f;
			cabin.m_CabinLight_FadeDuration = 1.0f;
			// With 3 columns around x -8.0, the lost-item positions fall at x -8.5, -8.0 and -7.5.
			cabin.m_Cabin_LostItemPointLightPositionsParent = Parents("LostItemPointLightPositions", building, count, i => Obj("LostItemLight" + i, null, Slot(i, 3, -8.0f, 11.0f)));
			cabin.m_Cabin_LostItemBackLightPositionsParent = Parents("LostItemBackLightPositions", building, count, i => Obj("LostItemBack" + i, null, Slot(i, 3, -8.0f, 11.8f)));
			// Every lost item gets the same point-light range of 1.5, one entry per type.
			cabin.m_Cabin_LostItemPointLightRanges = new float[count];
			for (int i = 0; i < count; i++)
			{
				cabin.m_Cabin_LostItemPointLightRanges[i] = 1.5f;
			}
			cabin.m_TranscriptBGFadeTime = 0.5f;
			cabin.m_LostItemsUIEnterFadeTime = 1.0f;
			cabin.m_LostItemsUIExitFadeTime = 0.2f;
			cabin.m_LostItemsUIFadeTime = 0.5f;
			cabin.m_CabinMusicLevel = 0.5f;
			cabin.m_CabinMusicFadeTime = 1.0f;

			cabin.m_LostItemsObjectsCanvasGroup = Group("LostItemsObjects", root);
			cabin.m_LostItems3DUITextCanvasGroup = Group("LostItemsText", root);
			cabin.m_LostItems3DUITitleCanvasGroup = Group("LostItemsTitle", root);
			cabin.m_LostItems3DUIBGCanvasGroup = Group("LostItemsTranscriptBG", root);
			cabin.m_LostItemDisplayTitle = Text("LostItemTitle", cabin.m_LostItems3DUIBGCanvasGroup.gameObject, "", "Findings/LostItems");
			cabin.m_LostItemDisplayTranscript = Text("LostItemTranscript", cabin.m_LostItems3DUIBGCanvasGroup.gameObject, "", "Findings/LostItems");

			cabin.m_LostItemsOnWallParent = Obj("LostItemsOnWall", building);
			cabin.m_LostItemsOnDisplayParent = Obj("LostItemsOnDisplay", building);
			cabin.m_LostItemButtonsParents = new GameObject[count];
			Button[] buttons = new Button[count];
			for (int i = 0; i < count; i++)
			{
				LostItem.LOSTITEMTYPE type = (LostItem.LOSTITEMTYPE)i;
				// The wall copy is created active and the display copy inactive. Both share the
				// type and the term "LostItems/" plus the member name.
				LostItem onWall = Finding<LostItem>("Wall_" + type, cabin.m_LostItemsOnWallParent, true);
				onWall.mLostItemType = type;
				onWall.mIsFrontEndObject = true;
				onWall.mTranscriptTerm = "LostItems/" + type;
				LostItem onDisplay = Finding<LostItem>("Display_" + type, cabin.m_LostItemsOnDisplayParent, false);
				onDisplay.mLostItemType = type;
				onDisplay.mIsFrontEndObject = true;
				onDisplay.mTranscriptTerm = onWall.mTranscriptTerm;
				// Lost items take an array of clips, and here each holds a single clip.
				onDisplay.mCollectAudios = new AudioClip[] { Clip(type.ToString(), 4.0f) };

				GameObject slot = Group("Slot_" + type, cabin.m_LostItemsObjectsCanvasGroup.gameObject).gameObject;
				cabin.m_LostItemButtonsParents[i] = slot;
				buttons[i] = FindingButton(slot, () => cabin.LostItemClicked(onWall), () => cabin.LostItemHoverEnter(onWall), () => cabin.LostItemHoverExit(onWall));
				// Kind tags the button with its type, where the shack screens add an EnumComponent
				// directly.
				Kind(buttons[i].gameObject, type);
			}
			Grid(buttons, 3);
			// Indexing buttons[0] and buttons[count - 1] needs at least one lost item type. With
			// COUNT 0 the array is empty and these lines throw IndexOutOfRangeException.
			cabin.m_DefaultSelectedGameObject = buttons[0].gameObject;
			// Bottom and back-left go to the last button and back-right goes to the first. With 3
			// columns this matches the wrap Grid gives a lone final row.
			cabin.m_DefaultBottomSelection = buttons[count - 1];
			cabin.m_DefaultBackLeftSelection = buttons[count - 1];
			cabin.m_DefaultBackRightSelection = buttons[0];

			// The cabin has only two camera paths, in and back out, with the same points and
			// speeds as the shack's first pair.
			cabin.m_CamPaths = new LostItemsScreen.CamPath[]
			{
				CabinPath(Path("CabinPath_MainToCabin", sPaths, MAIN_POSITION, BUILDING_DOOR, BUILDING_INSIDE), 10.0f),
				CabinPath(Path("CabinPath_CabinToMain", sPaths, BUILDING_INSIDE, BUILDING_DOOR, MAIN_POSITION), 10.0f)
			};
			cabin.m_FocusPaths = new LostItemsScreen.CamPath[]
			{
				CabinPath(Path("CabinFocus_MainToCabin", sPaths, MAIN_FOCUS, BUILDING_INSIDE, BUILDING_WALL), 9.6f),
				CabinPath(Path("CabinFocus_CabinToMain", sPaths, BUILDING_WALL, new Vector3(-4.0f, 2.0f, 0.0f), MAIN_FOCUS), 9.5f)
			};
		}

		/// <summary>
		/// The same construction as CreditsPath, for the lost items screen's CamPath type.
		/// </summary>
		static LostItemsScreen.CamPath CabinPath(PathManager path, float speed)
		{
			LostItemsScreen.CamPath camPath = new LostItemsScreen.CamPath();
			camPath.m_Path = path;
			camPath.m_Speed = speed;
			camPath.m_LerpType = EaseType.EaseInOutQuad;
			return camPath;
		}

		// A finding in the building: its object with the model below it (a locked one's model stays hidden with it).
		static T Finding<T>(string name, GameObject parent, bool active) where T : Component
		{
			// The component is added to the outer object, and the model is a child named after it.
			// For example, "Wall_X" gets a child "Wall_XModel", so activating the outer object
			// shows or hides the model as well.
			GameObject go = Obj(name, parent, active);
			Add<MeshRenderer>(Obj(name + "Model", go));
			return Add<T>(go);
		}

		// A finding's button in its slot (the slot's CanvasGroup locks it while not found): clicked it opens the finding, hovered it lights it.
		static Button FindingButton(GameObject slot, Action onClick, Action enter, Action exit)
		{
			// The button is named after its slot, so "Slot_X" gives "Slot_XButton". Hover then
			// wires the enter and exit actions onto the same object.
			Button button = Button(slot.name + "Button", slot, onClick);
			Hover(button.gameObject, enter, exit);
			return button;
		}

		// Where the i-th finding of a wall with this many columns hangs.
		static Vector3 Slot(int i, int columns, float x, float z)
		{
			// Columns are 0.5 apart, starting at x - 0.5, and rows drop 0.4 from a height of 2.5.
			// For example, i = 4 with 3 columns and x -9.5 gives column 1 at x -9.5 and row 1 at
			// height 2.1.
			return new Vector3(x + (i % columns) * 0.5f - 0.5f, 2.5f - (i / columns) * 0.4f, z);
		}

		// A wall's buttons in rows: left and right wrap round their row, down from the last row and up from the first lead to the back button (set as it is entered).
		static void Grid(Button[] buttons, int columns)
		{
			// The back selectable is read once, when Grid runs, and it is shared by every top and
			// bottom edge.
			Selectable back = sTransition.m_BackButtonObject.GetComponent<Selectable>();
			for (int i = 0; i < buttons.Length; i++)
			{
				int row = i / columns;
				int rowStart = row * columns;
				// rowLength shrinks for a short last row and is at least 1 for any valid i, so the
				// modulo below never divides by zero. columns must be above 0. For example, 13
				// buttons in 3 columns leave row 4 holding only button 12.
				int rowLength = Math.Min(columns, buttons.Length - rowStart);
				int col = i - rowStart;
				// Adding rowLength - 1 instead of subtracting 1 keeps the operand non-negative,
				// since C# % keeps the sign of its left side. For col 0 with rowLength 3, (0 + 2)
				// % 3 = 2 wraps to the last button in the row, and a lone button wraps to itself.
				Selectable left = buttons[rowStart + (col + rowLength - 1) % rowLength];
				Selectable right = buttons[rowStart + (col + 1) % rowLength];
				Selectable up = row > 0 ? buttons[i - columns] : back;
				// Down goes to back whenever no button sits a full row below. With 13 buttons in 3
				// columns, buttons 10 and 11 lead down to back, while button 9 leads down to
				// button 12.
				Selectable down = i + columns < buttons.Length ? buttons[i + columns] : back;
				Navigate(buttons[i], up, down, left, right);
			}
		}
	}
}
