/*
 * Drives an on-screen tutorial overlay in two modes: a character dialogue panel, or a pointer
 * arrow aimed at a copy of a target UI element. renderCharacterTutorial and renderHandPointer each
 * clear the ClickPanel listeners and tint the HighLightPanel through setCommonProperties. They
 * then show the overlay and wire click or slider handlers. Every handler calls exitTutorial and
 * then the tutorial data's onClickListener. exitTutorial hides the overlay and, outside
 * MatchScene, sets the GameManager action blocks according to the shared forced flag. Cloned
 * highlight or pointer panels are parented under the overlay and destroyed by those handlers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class TutorialController : BaseController {

	/// <summary>
	/// Sprites looked up by the index from getIndexByCharacterType, so the list needs an entry at
	/// every index that method can return.
	/// </summary>
	public List<Sprite> character_type_list;
	/// <summary>
	/// Cleanup for the highlight clone made by the latest renderCharacterTutorial call. It starts
	/// as a no-op and is reassigned on every call, whether or not a highlight is given.
	/// </summary>
	Action removeHighlight = delegate() {};
	/// <summary>
	/// Read by exitTutorial to decide whether to re-block app and map actions. Character tutorials
	/// always set it to true, and hand pointers copy forced_hand_pointer into it.
	/// </summary>
	public bool forced = false;

	public void renderCharacterTutorial(TutorialData tutorial_data) {

		forced = true;

		// Drops handlers left by an earlier step before the new ones are added further down.
		transform.Find("ClickPanel").GetComponent<Button>().onClick.RemoveAllListeners();
		
		setCommonProperties( tutorial_data.highlight_color);

		gameObject.SetActive(true);
		transform.Find("CharacterTutorial").gameObject.SetActive(true);

		// The manager type uses the second set of name, portrait and text box objects, and any
		// other type uses the first set. Each branch hides the other set, so only one set is
		// visible at a time.
		if (tutorial_data.type == "manager") {
			transform.Find("CharacterTutorial/CharacterName2").gameObject.SetActive(true);
			transform.Find("CharacterTutorial/CharacterName").gameObject.SetActive(false);
			transform.Find("CharacterTutorial/CharacterMask2/Character").gameObject.SetActive(true);
			transform.Find("CharacterTutorial/TextBox2").gameObject.SetActive(true);
			transform.Find("CharacterTutorial/CharacterMask/Character").gameObject.SetActive(false);
			transform.Find("CharacterTutorial/TextBox").gameObject.SetActive(false);
			
			if (tutorial_data.type == "player") {
				transform.Find("CharacterTutorial/CharacterName2/Text").GetComponent<Text>().text = tutorial_data.player_name;
				transform.Find("CharacterTutorial/CharacterMask2/Character").localScale = new Vector3(2.6f, 2.6f, 2.6f);
				transform.Find("CharacterTutorial/CharacterMask2/Character").GetComponent<Image>().sprite = GameManager.instance.getPlayerImage(tutorial_data.image_id);
			} else {
				transform.Find("CharacterTutorial/CharacterName2/Text").GetComponent<Text>().text = getNameByCharacterType(tutorial_data.type);
				transform.Find("CharacterTutorial/CharacterMask2/Character").localScale = new Vector3(1.5f,1.5f,1.5f);
				transform.Find("CharacterTutorial/CharacterMask2/Character").GetComponent<Image>().sprite = character_type_list[ getIndexByCharacterType(tutorial_data.type)];
			}
			
			transform.Find("CharacterTutorial/TextBox2/Text").GetComponent<Text>().text = tutorial_data.message;
		} else {
			transform.Find("CharacterTutorial/CharacterName2").gameObject.SetActive(false);
			transform.Find("CharacterTutorial/CharacterName").gameObject.SetActive(true);
			transform.Find("CharacterTutorial/CharacterMask2/Character").gameObject.SetActive(false);
			transform.Find("CharacterTutorial/TextBox2").gameObject.SetActive(false);
			transform.Find("CharacterTutorial/CharacterMask/Character").gameObject.SetActive(true);
			transform.Find("CharacterTutorial/TextBox").gameObject.SetActive(true);
		
			if (tutorial_data.type == "player") {
				transform.Find("CharacterTutorial/CharacterName/Text").GetComponent<Text>().text = tutorial_data.player_name;
				transform.Find("CharacterTutorial/CharacterMask/Character").localScale = new Vector3(2.6f, 2.6f, 2.6f);
				transform.Find("CharacterTutorial/CharacterMask/Character").GetComponent<Image>().sprite = GameManager.instance.getPlayerImage(tutorial_data.image_id);
				// Moves the portrait to the PlayerPosition marker. The other branch moves it back
				// to OriginalPos, so switching types does not keep an old offset.
				transform.Find("CharacterTutorial/CharacterMask/Character").GetComponent<RectTransform>().localPosition = transform.Find("CharacterTutorial/CharacterMask/PlayerPosition").GetComponent<RectTransform>().localPosition;				
				
			} else {
				transform.Find("CharacterTutorial/CharacterName/Text").GetComponent<Text>().text = getNameByCharacterType(tutorial_data.type);
				transform.Find("CharacterTutorial/CharacterMask/Character").localScale = new Vector3(1.5f,1.5f,1.5f);
				transform.Find("CharacterTutorial/CharacterMask/Character").GetComponent<Image>().sprite = character_type_list[ getIndexByCharacterType(tutorial_data.type)];
				transform.Find("CharacterTutorial/CharacterMask/Character").GetComponent<RectTransform>().localPosition = transform.Find("CharacterTutorial/CharacterMask/OriginalPos").GetComponent<RectTransform>().localPosition;
			}
			
			transform.Find("CharacterTutorial/TextBox/Text").GetComponent<Text>().text = tutorial_data.message;
			// Messages containing this phrase raise the text box and portrait by 100, the tap
			// prompt by 70 and the name by 80 local units. The shift is added to the current
			// positions rather than to fixed ones.
			if (tutorial_data.message.Contains("We need to beat these 10 teams to")) {
				Vector3 pos = transform.Find("CharacterTutorial/TextBox").GetComponent<RectTransform>().localPosition;
				transform.Find("CharacterTutorial/TextBox").GetComponent<RectTransform>().localPosition = new Vector3(pos.x, pos.y + 100, pos.z);

				pos = transform.Find("CharacterTutorial/TapToContinue").GetComponent<RectTransform>().localPosition;
				transform.Find("CharacterTutorial/TapToContinue").GetComponent<RectTransform>().localPosition = new Vector3(pos.x, pos.y + 70, pos.z);

				pos = transform.Find("CharacterTutorial/CharacterMask/Character").GetComponent<RectTransform>().localPosition;
				transform.Find("CharacterTutorial/CharacterMask/Character").GetComponent<RectTransform>().localPosition = new Vector3(pos.x, pos.y + 100, pos.z);

				pos = transform.Find("CharacterTutorial/CharacterName").GetComponent<RectTransform>().localPosition;
				transform.Find("CharacterTutorial/CharacterName").GetComponent<RectTransform>().localPosition = new Vector3(pos.x, pos.y + 80, pos.z);
			}

		}

		// Applied after the content is filled. See setPosition for the vertical offsets used per
		// position name.
		setPosition(transform.Find("CharacterTutorial"), tutorial_data.position);

		transform.Find("CharacterTutorial").GetComponent<Button>().onClick.RemoveAllListeners();

		// Tapping the panel or the full-screen ClickPanel runs the same sequence: remove the
		// highlight, close the overlay, then notify the caller.
		transform.Find("CharacterTutorial").GetComponent<Button>().onClick.AddListener(() => {
			removeHighlight();
			exitTutorial();
			tutorial_data.onClickListener();
		});

		transform.Find("ClickPanel").gameObject.SetActive(true);
		transform.Find("ClickPanel").GetComponent<Button>().onClick.RemoveAllListeners();
		transform.Find("ClickPanel").GetComponent<Button>().onClick.AddListener(() => {
			removeHighlight();
			exitTutorial();
			tutorial_data.onClickListener();
		});

		// Clones the given element so it appears above the dimmed overlay under CharacterTutorial.
		// After parenting, the clone is placed at the source's world position and given its size,
		// and removeHighlight is set to destroy it.
		if (tutorial_data.highlight_panel != null) {
			Transform target = Instantiate(tutorial_data.highlight_panel.transform, tutorial_data.highlight_panel.transform.position, Quaternion.identity);
			target.SetParent(transform.Find("CharacterTutorial"), false);
			target.position = tutorial_data.highlight_panel.transform.position;
			target.GetComponent<RectTransform>().sizeDelta = tutorial_data.highlight_panel.transform.GetComponent<RectTransform>().sizeDelta;
			removeHighlight = delegate() {
				Destroy(target.gameObject);
			};
		} else {
			removeHighlight = delegate() {};
		}
	}

	/// <summary>
	/// Shows an arrow pointing at a clone of pointer_panel. For sliders it shows TrainingArrow and
	/// a cloned slider that ends the step instead.
	/// </summary>
	public void renderHandPointer(HandPointerData tutorial_data) {
		Transform hand_pointer = transform.Find("HandPointer/ArrowPanel");

		Transform backup_arrow = transform.Find("HandPointer/BackupArrowPanel");

		// Restores the arrow from the BackupArrowPanel template, so rotation, scale and offsets
		// from a previous call do not build up. The click handler below repeats this reset.
		hand_pointer.localPosition = backup_arrow.localPosition;
		hand_pointer.Find("Arrow").localPosition = backup_arrow.Find("Arrow").localPosition;
		hand_pointer.localRotation = backup_arrow.localRotation;
		hand_pointer.Find("Arrow").localRotation = backup_arrow.Find("Arrow").localRotation;
		hand_pointer.Find("Arrow").localScale = backup_arrow.Find("Arrow").localScale;
		hand_pointer.localScale = backup_arrow.localScale;

		if (tutorial_data.forced_hand_pointer) {
			forced = true;
		} else {
			forced = false;
		}

		transform.Find("ClickPanel").GetComponent<Button>().onClick.RemoveAllListeners();

		setCommonProperties(tutorial_data.highlight_color);

		gameObject.SetActive(true);

		// A non-forced pointer unblocks app actions in MainScene and hides the dimming
		// HighLightPanel, leaving the rest of the screen usable.
		if (!tutorial_data.forced_hand_pointer) {
			if (SceneManager.GetActiveScene().name == "MainScene") {
				GameManager.instance.blockAppActions(false);
			}
			
			transform.Find("HighLightPanel").gameObject.SetActive(false);
		} else {
			transform.Find("HighLightPanel").gameObject.SetActive(true);
		}
		
		transform.Find("CharacterTutorial").gameObject.SetActive(false);

		if (!tutorial_data.is_slider) {
			transform.Find("HandPointer").gameObject.SetActive(true);
			hand_pointer.gameObject.SetActive(true);
			transform.Find("HandPointer/TrainingArrow").gameObject.SetActive(false);

			// The clone is set as first sibling so it sits behind the arrow, and it receives the
			// click that ends the step.
			Transform target = Instantiate(tutorial_data.pointer_panel.transform, tutorial_data.pointer_panel.transform.position, Quaternion.identity);

			if (!tutorial_data.use_default_scale) {
				target.localScale = tutorial_data.local_scale;
			}

			target.SetParent(transform.Find("HandPointer"), false);
			target.position = tutorial_data.pointer_panel.transform.position;
			target.GetComponent<RectTransform>().sizeDelta = tutorial_data.pointer_panel.transform.GetComponent<RectTransform>().sizeDelta;
			target.SetAsFirstSibling();

			// World-space size of the clone, used to move the arrow from the clone's centre to its
			// edge.
			Vector2 final_size = Vector2.Scale(target.GetComponent<RectTransform>().rect.size, target.lossyScale);

			float x = target.position.x;
			float y = target.position.y;

			List<string> directions = new List<string>{ "TOP", "TOP-LEFT", "LEFT", "BOTTOM-LEFT", "BOTTOM", "BOTTOM-RIGHT", "RIGHT", "TOP-RIGHT" };

			hand_pointer.position = new Vector2(x, y);
			// Each direction is 45 degrees apart by its list position; for example BOTTOM-LEFT at
			// index 3 gives 135. A position not in the list gives -45.
			int angle = directions.FindIndex( (string a) => a == tutorial_data.position) * 45;

			hand_pointer.Find("Arrow").GetComponent<Animator>().SetInteger("Angle", angle);

			// Offsets the arrow from the clone's centre by half its size for each side named. For
			// a 200 by 100 clone at (x, y), BOTTOM-LEFT places it at (x + 100, y + 50).
			if (tutorial_data.position.Contains("LEFT")) {
				hand_pointer.position = new Vector2(x + final_size.x / 2.0f,hand_pointer.position.y);
			}

			if (tutorial_data.position.Contains("RIGHT")) {
				hand_pointer.position = new Vector2(x - final_size.x / 2.0f, hand_pointer.position.y);
			}

			if (tutorial_data.position.Contains("TOP")) {
				hand_pointer.position = new Vector2(hand_pointer.position.x,y - final_size.y / 2.0f);
			}

			if (tutorial_data.position.Contains("BOTTOM")) {
				hand_pointer.position = new Vector2(hand_pointer.position.x,y + final_size.y / 2.0f);
			}

			// Adds the angle to the arrow's local rotation, which was reset from the backup above.
			hand_pointer.Find("Arrow").Rotate(new Vector3(0,0,angle));

			if (tutorial_data.position.Contains("BOTTOM-RIGHT")) {
				// Subtracting 2 from the x scale mirrors the arrow horizontally when the reset
				// scale is 1, since 1 becomes -1.
				hand_pointer.localScale = hand_pointer.localScale + new Vector3(-2.0f,0,0);
			}

			target.gameObject.AddComponent<Button>();
			target.GetComponent<Button>().onClick.RemoveAllListeners();
			target.GetComponent<Button>().onClick.AddListener(() => {
				
				hand_pointer.localPosition = backup_arrow.localPosition;
				hand_pointer.Find("Arrow").localPosition = backup_arrow.Find("Arrow").localPosition;
				hand_pointer.localRotation = backup_arrow.localRotation;
				hand_pointer.Find("Arrow").localRotation = backup_arrow.Find("Arrow").localRotation;
				hand_pointer.Find("Arrow").localScale = backup_arrow.Find("Arrow").localScale;
				hand_pointer.localScale = backup_arrow.localScale;

				Destroy(target.gameObject);
				exitTutorial();
				tutorial_data.onClickListener();
			});

			// Destroys the clone together with the click handler just attached to it.
			if (tutorial_data.do_not_instantiate_panel) {
				Destroy(target.gameObject);
			}

			transform.Find("ClickPanel").gameObject.SetActive(false);
		} else {
			// Slider mode swaps in TrainingArrow and hides ArrowPanel. The cloned slider is forced
			// to scale 1.
			hand_pointer = transform.Find("HandPointer/TrainingArrow");
			transform.Find("HandPointer").gameObject.SetActive(true);
			hand_pointer.gameObject.SetActive(true);

			Transform target = Instantiate(tutorial_data.pointer_panel.transform, tutorial_data.pointer_panel.transform.position, Quaternion.identity);
			target.SetParent(transform.Find("HandPointer"), false);

			transform.Find("HandPointer/ArrowPanel").gameObject.SetActive(false);

			target.position = tutorial_data.pointer_panel.transform.position;
			target.GetComponent<RectTransform>().sizeDelta = tutorial_data.pointer_panel.transform.GetComponent<RectTransform>().sizeDelta;
			target.SetAsFirstSibling();
			target.localScale = new Vector3(1, 1, 1);

			target.GetComponent<Slider>().onValueChanged.RemoveAllListeners();
			// The check runs on each value change, and the step ends once the slider value reaches
			// 4 or more.
			target.GetComponent<Slider>().onValueChanged.AddListener((float a) => {
				if (target.GetComponent<Slider>().value >= 4.0f) {
					Destroy(target.gameObject);
					exitTutorial();
					tutorial_data.onClickListener();
				}
			});
		}

		transform.Find("ClickPanel").gameObject.SetActive(false);
	}

	/// <summary>
	/// Tints the dimming panel from a hex string converted by GameManager.hexToColor.
	/// </summary>
	public void setCommonProperties(string highlight_color) {
		transform.Find("HighLightPanel").GetComponent<Image>().color = GameManager.instance.hexToColor(highlight_color);
	}

	/// <summary>
	/// Divides by the screen size to give fractions; for example (540, 960) on a 1080 by 1920
	/// screen gives (0.5, 0.5). A zero width or height gives an infinite or NaN component.
	/// </summary>
	public Vector2 convertToScreeRelative(float x, float y, float screen_width, float screen_height) {
		return new Vector2(x / screen_width, y / screen_height);
	}

	/// <summary>
	/// Outside MatchScene, a forced step re-blocks app and map actions, and
	/// blockUnblockHudActions(false) is always called there. ClickPanel is re-enabled so it is
	/// active the next time the overlay opens.
	/// </summary>
	public void exitTutorial() {
		if (SceneManager.GetActiveScene().name != "MatchScene") {
			if (forced == true) {
				GameManager.instance.blockAppActions(true);
				GameManager.instance.blockMapActions(true);
			}
			GameManager.instance.blockUnblockHudActions(false);
		}

		this.gameObject.SetActive(false);
		transform.Find("CharacterTutorial").gameObject.SetActive(false);
		transform.Find("HandPointer").gameObject.SetActive(false);
		transform.Find("ClickPanel").gameObject.SetActive(true);							
	}

	public int getIndexByCharacterType(string type) {
		type = "natasha";

		if (type.ToLower() == "default") {
			return 0;
		}

		if (type.ToLower() == "natasha") {
			return 1;
		}

		if (type.ToLower() == "manager") {
			return 2;
		}

		if (type.ToLower() == "coach") {
			return 3;
		}
	
		return 1;
	}

	public string getNameByCharacterType(string type) {
		type = "natasha";
		
		if (type.ToLower() == "default") {
			return "Michael";
		}

		if (type.ToLower() == "natasha") {
			return "Natasha";
		}

		if (type.ToLower() == "manager") {
			return "You";
		}

		if (type.ToLower() == "coach") {
			return "Coach Khan";
		}
	
		return "Natasha";
	}

	/// <summary>
	/// Sets the panel's vertical edge offsets by position name, ignoring case and keeping the
	/// horizontal offsets. Top gives bottom 0 and top 600, bottom gives -600 and 0, and center
	/// gives 0 and 415 in MatchScene or 0 and 0 elsewhere. Any other name leaves the panel
	/// unchanged.
	/// </summary>
	public void setPosition(Transform panel, string position) {
		if (position.ToLower() == "top") {
			panel.GetComponent<RectTransform>().offsetMin = new Vector2(panel.GetComponent<RectTransform>().offsetMin.x, 0);
			panel.GetComponent<RectTransform>().offsetMax = new Vector2(panel.GetComponent<RectTransform>().offsetMax.x, 600);
		} else if (position.ToLower() == "center") {
			if (SceneManager.GetActiveScene().name == "MatchScene") {
				panel.GetComponent<RectTransform>().offsetMin = new Vector2(panel.GetComponent<RectTransform>().offsetMin.x, 0);
				panel.GetComponent<RectTransform>().offsetMax = new Vector2(panel.GetComponent<RectTransform>().offsetMax.x, 415);
			} else {
				panel.GetComponent<RectTransform>().offsetMin = new Vector2(panel.GetComponent<RectTransform>().offsetMin.x, 0);
				panel.GetComponent<RectTransform>().offsetMax = new Vector2(panel.GetComponent<RectTransform>().offsetMax.x, 0);
			}
		} else if (position.ToLower() == "bottom") {
			panel.GetComponent<RectTransform>().offsetMin = new Vector2(panel.GetComponent<RectTransform>().offsetMin.x, -600);
			panel.GetComponent<RectTransform>().offsetMax = new Vector2(panel.GetComponent<RectTransform>().offsetMax.x, 0);			
		}
	}
}
