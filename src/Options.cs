/*
 * Options menu: pressing the button shows or hides a panel of CRT, rain and performance check
 * buttons, each click playing a sound. Toggle handlers write 1 or 0 into the shared static
 * Settings_Save array. Every frame, _Process reapplies that array to the buttons and flags, then
 * shows or hides the CRT and Rain overlays. Save hands the array to DataSaver and closes the
 * panel.
 */
using Godot;

public partial class Options : TextureButton
{
	public AudioStreamPlayer click;
    private Panel panel;  
    private Button SaveButton;  
    private CheckButton RainMode;  
    private static bool RainModePressed;
	private CheckButton CRTMode;
	private static bool CRTModePressed;
	private CheckButton PerformanceMode;
    private static bool PerformanceModePressed;
	/// <summary>
	/// Slot 0 is CRT, 1 is rain, 2 is performance; 1 means checked, so the default checks CRT only.
	/// </summary>
	public static int[] Settings_Save = [1, 0, 0];
	[Export]
	private ColorRect CRT;
	[Export]
	private ColorRect Rain;
	/// <summary>
	/// The inverse of the performance check box: checked gives false.
	/// </summary>
	public static bool Performance;
	private static bool CRTModeVisible;
	private static bool RainModeVisible;

    public override void _Ready()
    {
		click = GetNode<AudioStreamPlayer>("Click");
        panel = GetNode<Panel>("Panel");
        CRTMode = GetNode<CheckButton>("Panel/CheckButton");
        RainMode = GetNode<CheckButton>("Panel/CheckButton2");
        SaveButton = GetNode<Button>("Panel/Save");
        PerformanceMode = GetNode<CheckButton>("Panel/CheckButton3");

        panel.Visible = false;

        Toggled += OnButtonToggled;
        CRTMode.Toggled += OnCRTModeToggled;
        RainMode.Toggled += OnRainModeToggled;
        PerformanceMode.Toggled += OnPerformanceModeToggled;
        SaveButton.Pressed += OnSavePressed;
        GD.Print("juuu");
		// DataSaver gets the array at startup, before any Save press.
		DataSaver.SaveOptions = Settings_Save;

    }

    private void OnButtonToggled(bool buttonPressed)
    {
        if (buttonPressed)
        {
            panel.Visible = true;
			click.Play();
        } else
        {
            panel.Visible = false;
			click.Play();
        }
    }

	private void OnSavePressed()
	{
		DataSaver.SaveOptions = Settings_Save;
		panel.Visible = false;
		click.Play();
	}

    private void OnCRTModeToggled(bool buttonPressed)
    {
        if (buttonPressed)
        {
			CRTModeVisible = true;
			CRTModePressed = true;
			click.Play();
			Settings_Save[0] = 1;
        }
        else
        {
            CRTModeVisible = false;
			CRTModePressed = false;
			click.Play();
			Settings_Save[0] = 0;
        }
    }

    private void OnRainModeToggled(bool buttonPressed)
    {
        if (buttonPressed)
        {
			RainModeVisible = true;
			RainModePressed = true;
			click.Play();
			Settings_Save[1] = 1;
        }
        else
        {
            RainModeVisible = false;
			RainModePressed = false;
			click.Play();
			Settings_Save[1] = 0;
        }
    }
	/// <summary>
	/// Checking stores 1 at slot 2 but sets Performance false; unchecking sets it true.
	/// </summary>
	private void OnPerformanceModeToggled(bool buttonPressed)
    {
        if (buttonPressed)
        {
			Performance = false;
			PerformanceModePressed = true;
			click.Play();
			Settings_Save[2] = 1;
        }
        else
        {
            Performance = true;
			PerformanceModePressed = false;
			click.Play();
			Settings_Save[2] = 0;
        }
    }

    /// <summary>
    /// Rebuilds flags and check states from Settings_Save, so a value written to the array
    /// elsewhere takes effect next frame; toggle handlers already stored the clicked value, so a
    /// click isn't undone.
    /// </summary>
    private void LoadSettings(){
		if(Settings_Save[0] == 1){
			CRTModeVisible = true;
			CRTModePressed = true;
			CRTMode.ButtonPressed = CRTModePressed;
		}
		else{
			CRTModeVisible = false;
			CRTModePressed = false;
			CRTMode.ButtonPressed = CRTModePressed;
		}

		if(Settings_Save[1] == 1){
			RainModeVisible = true;
			RainModePressed = true;
			RainMode.ButtonPressed = RainModePressed;
		}
		else{
			RainModeVisible = false;
			RainModePressed = false;
			RainMode.ButtonPressed = RainModePressed;
		}

		if(Settings_Save[2] == 1){
			Performance = false;
			PerformanceModePressed = true;
			PerformanceMode.ButtonPressed = PerformanceModePressed;
		}              
		else{
			Performance = true;
			PerformanceModePressed = false;
			PerformanceMode.ButtonPressed = PerformanceModePressed;
		}
	}

    public override void _Process(double delta)
    {
		LoadSettings();

        // Hides the options button once play has been pressed.
        if(PlayButton.isPressed){
            Visible = false;
        }
        else{
            Visible = true;
        }

		// The exported CRT and Rain rects must be assigned in the editor, or these lines throw.
		if(CRTModeVisible){
			CRT.Visible = true;
		}
		else{
			CRT.Visible = false;
		}

		if(RainModeVisible){
			Rain.Visible = true;
		}
		else{
			Rain.Visible = false;
		}
    }
}
