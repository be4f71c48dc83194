// Window states, as named by the help popup.
public enum WindowState
{
	ACTIVE = 2,
	FADE_OUT = 3,
}
