// Window states, as named by the popups.
public class StateManager
{
	public enum StateWindow
	{
		Idle = 2,
		FadeOut = 3,
	}
}
