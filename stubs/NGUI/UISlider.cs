// Stand-in for NGUI's UISlider: a progress bar the player can drag (the value is all that is kept).
public class UISlider : UIProgressBar { }
