using System.Collections.Generic;
using UnityEngine;

// Opens and closes the windows: one stack of windows per display.
public class WindowsManager : Singleton<WindowsManager>
{
	public enum WindowEvent
	{
		WindowOnFocus,
		WindowLostFocus,
	}

	// Told when its window reaches the top of its stack, or loses it
	public delegate void WindowCallback(WindowEvent _Event, WindowID.ID _ID, int _Param, GameObject _GameObject);

	// One open window
	private class WindowEntry
	{
		public uint m_Key;
		public WindowID.ID m_ID;
		public Window m_Window;
		public GameObject m_GameObject;
		public WindowCallback m_Callback;
		public int m_Param;
		public int m_DrawOrder;
	}

	// the stacks, bottom first
	private Dictionary<int, List<WindowEntry>> m_Displays = new Dictionary<int, List<WindowEntry>>();

	private uint m_LastKey = 0;
	private int m_LastDrawOrder = 0;

	// Make the window from the prefab at group/id and put it on top of its display
	public uint PushWindow(WindowID.ID _ID, int _Param, WindowCallback _Callback, string _Group = "Windows", int _DisplayIndex = 0)
	{
		GameObject go = Instantiate(Resources.Load(_Group + "/" + _ID.ToString())) as GameObject;
		go.transform.parent = transform;

		Window window = go.GetComponent<Window>();
		window.m_WindowID = _ID;
		window.SetDisplayIndex(_DisplayIndex);

		List<WindowEntry> stack = GetStack(_DisplayIndex);
		WindowEntry previous = stack.Count > 0 ? stack[stack.Count - 1] : null;

		WindowEntry entry = new WindowEntry();
		entry.m_Key = ++m_LastKey;
		entry.m_ID = _ID;
		entry.m_Window = window;
		entry.m_GameObject = go;
		entry.m_Callback = _Callback;
		entry.m_Param = _Param;
		entry.m_DrawOrder = ++m_LastDrawOrder;
		stack.Add(entry);

		// the new window is in the stack before the old top hears it lost the focus
		Notify(entry, WindowEvent.WindowOnFocus);
		if (previous != null)
		{
			Notify(previous, WindowEvent.WindowLostFocus);
		}
		return entry.m_Key;
	}

	// The topmost open window with that id, on any display
	public Window GetWindow(WindowID.ID _ID)
	{
		foreach (KeyValuePair<int, List<WindowEntry>> display in m_Displays)
		{
			WindowEntry entry = FindTop(display.Value, _ID);
			if (entry != null)
				return entry.m_Window;
		}
		return null;
	}

	public Window GetWindow(uint _Key, int _DisplayIndex = 0)
	{
		List<WindowEntry> stack = GetStack(_DisplayIndex);
		Prune(stack);
		for (int i = stack.Count - 1; i >= 0; i--)
		{
			if (stack[i].m_Key == _Key)
				return stack[i].m_Window;
		}
		return null;
	}

	// Close the topmost window with that id (nothing when it isn't open)
	public void RemoveWindow(WindowID.ID _ID, int _DisplayIndex = 0)
	{
		List<WindowEntry> stack = GetStack(_DisplayIndex);
		WindowEntry entry = FindTop(stack, _ID);
		if (entry == null)
			return;

		bool wasTop = stack[stack.Count - 1] == entry;
		stack.Remove(entry);
		if (entry.m_GameObject != null)
		{
			Destroy(entry.m_GameObject);
		}

		if (wasTop && stack.Count > 0)
		{
			Notify(stack[stack.Count - 1], WindowEvent.WindowOnFocus);
		}
	}

	// Draw the window over the others (the stack and the focus stay)
	public void PushToFront(WindowID.ID _ID, int _DisplayIndex)
	{
		WindowEntry entry = FindTop(GetStack(_DisplayIndex), _ID);
		if (entry != null)
		{
			entry.m_DrawOrder = ++m_LastDrawOrder;
		}
	}

	// The open windows of a display, bottom of the stack first
	public IEnumerable<Window> OpenWindows(int _DisplayIndex = 0)
	{
		List<WindowEntry> stack = GetStack(_DisplayIndex);
		Prune(stack);
		List<Window> windows = new List<Window>();
		for (int i = 0; i < stack.Count; i++)
		{
			windows.Add(stack[i].m_Window);
		}
		return windows;
	}

	// The open windows of a display, the one drawn on top last
	public IEnumerable<Window> OpenWindowsByDrawOrder(int _DisplayIndex = 0)
	{
		List<WindowEntry> stack = new List<WindowEntry>(GetStack(_DisplayIndex));
		Prune(stack);
		stack.Sort((a, b) => a.m_DrawOrder.CompareTo(b.m_DrawOrder));
		List<Window> windows = new List<Window>();
		for (int i = 0; i < stack.Count; i++)
		{
			windows.Add(stack[i].m_Window);
		}
		return windows;
	}

	private List<WindowEntry> GetStack(int _DisplayIndex)
	{
		List<WindowEntry> stack;
		if (!m_Displays.TryGetValue(_DisplayIndex, out stack))
		{
			stack = new List<WindowEntry>();
			m_Displays[_DisplayIndex] = stack;
		}
		return stack;
	}

	private WindowEntry FindTop(List<WindowEntry> _Stack, WindowID.ID _ID)
	{
		Prune(_Stack);
		for (int i = _Stack.Count - 1; i >= 0; i--)
		{
			if (_Stack[i].m_ID == _ID)
				return _Stack[i];
		}
		return null;
	}

	// Forget the windows destroyed by someone else
	private void Prune(List<WindowEntry> _Stack)
	{
		_Stack.RemoveAll(e => e.m_Window == null);
	}

	private void Notify(WindowEntry _Entry, WindowEvent _Event)
	{
		if (_Entry.m_Callback != null)
		{
			_Entry.m_Callback(_Event, _Entry.m_ID, _Entry.m_Param, _Entry.m_GameObject);
		}
	}
}
