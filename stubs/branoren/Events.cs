// Stand-in for the maker's utility library (branoren): events and their dispatcher.
using System;
using System.Collections.Generic;

namespace branoren {

public class CustomEvent {
	public string type { get; }
	public object target { get; set; }
	public CustomEvent(string type, object target = null) { this.type = type; this.target = target; }
}

public class ConsoleEvent : CustomEvent {
	public string command { get; }
	private ConsoleEvent() : base("executeCommand") {}
}

// Listeners per event type; a listener may add or remove listeners while it runs.
public class EventDispatcher {
	private readonly Dictionary<string, List<Action<CustomEvent>>> _listeners = new Dictionary<string, List<Action<CustomEvent>>>();

	public void addEventListener(string type, Action<CustomEvent> listener) {
		if (!_listeners.TryGetValue(type, out var list)) _listeners[type] = list = new List<Action<CustomEvent>>();
		if (!list.Contains(listener)) list.Add(listener);
	}

	public void removeEventListener(string type, Action<CustomEvent> listener) {
		if (_listeners.TryGetValue(type, out var list)) list.Remove(listener);
	}

	public void dispatchEvent(CustomEvent e) {
		if (e.target == null) e.target = this;
		if (!_listeners.TryGetValue(e.type, out var list)) return;
		foreach (var listener in list.ToArray()) listener(e);
	}
}
}
