// Window states, as named by the equipment screen.
public class StateID
{
	public enum ID
	{
		STATE_IDLE = 2,
		STATE_OUT = 3,
	}
}
