using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the menu's widgets that ControllerManager and GameManager use.
/// </summary>
public class UIManager : MonoBehaviour
{
	public Slider PlayerSlider;
	// The controls screen's player slider, read as ControlsSlider and locked as SelectedPlayerSlider.
	public Slider ControlsSlider;
	public Slider SelectedPlayerSlider;

	public Text InputType;
	public Text SelectedController;
	public GameObject ControllerInput;
	public GameObject KeyboardInput;

	public Button KeyUp;
	public Button KeyDown;
	public Button KeyRight;
	public Button KeyLeft;
	public Button ControllerButton;
	public Button BackButton;

	public GameObject UpdateDialog;
	public Text UpdateText;

	public void ShowUpdateDialog(string version)
	{
		UpdateText.text = "Version " + version + " is available";
		UpdateDialog.SetActive(true);
	}
}
