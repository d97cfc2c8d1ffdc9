/*
 * Holds three notification messages, but Init and PacketLocalNotifications have empty bodies, so
 * calling them does nothing.
 */
using UnityEngine;

public class LocalNotification : MonoBehaviour
{
	public static void Init()
	{
	}

	static string[] messages = new string[3]{"Play a game of Twisty Board and collect your gift!", "Your free gift is here. Collect now!", "Collect your free gift now!"};

	public static void PacketLocalNotifications()
	{
    }
}
