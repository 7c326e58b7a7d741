// Stand-in for the Android plugin's push registration (GoogleCloudMessageService): a new registration id when the device has a Google account; events arrive on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleCloudMessageService : SA_Singleton<GoogleCloudMessageService> {
	readonly Dictionary<string, List<Action>> listeners = new Dictionary<string, List<Action>>();

	public string registrationId { get; private set; }

	public void addEventListener(string eventName, Action handler) {
		if (!listeners.ContainsKey(eventName))
			listeners[eventName] = new List<Action>();
		listeners[eventName].Add(handler);
	}

	public void removeEventListener(string eventName, Action handler) {
		if (listeners.ContainsKey(eventName))
			listeners[eventName].Remove(handler);
	}

	public void RgisterDevice() {
		Engine.Later(() => {
			string name = "cloud_message_service_registration_failed";
			if (Device.GooglePlayId != null) {
				registrationId = "push-" + Guid.NewGuid().ToString("N");
				name = "cloud_message_service_registration_recived";
			}
			if (listeners.ContainsKey(name))
				foreach (Action a in listeners[name].ToArray())
					a();
		});
	}
}
