// Stand-in for the Bluetooth LE plug-in's BluetoothLEHardwareInterface (native BLE bridge): a simulated mood bracelet that can be scanned for, connected, subscribed to and written to; callbacks arrive on the main thread on a later frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// One simulated bracelet (DeviceAddress / DeviceName) offering the bracelet service with its
/// notify (BB01) and write (BB02) characteristics. Every callback is queued and run by a hidden
/// receiver object's Update, so it arrives on the main thread on a later frame, as from the
/// plug-in.
/// Test hooks: DevicePresent (false: scans find nothing), Written (every write, oldest first),
/// SimulateNotification (the bracelet reports a treasure change), and the environment variable
/// BLE_NOTIFICATIONS_FILE naming a file of notifications sent right after subscribing (one per
/// line, four hex bytes, e.g. "06 00 00 AA"; blank lines and lines starting with '#' skipped).
/// </summary>
public static class BluetoothLEHardwareInterface
{
    public const string DeviceAddress = "B5:A3:F3:93:E0:A9";
    public const string DeviceName = "Mood Bracelet";
    public const string ServiceUUID = "6E40BB00-B5A3-F393-E0A9-E50E24DCCA9E";
    public const string NotifyCharacteristicUUID = "6E40BB01-B5A3-F393-E0A9-E50E24DCCA9E";
    public const string WriteCharacteristicUUID = "6E40BB02-B5A3-F393-E0A9-E50E24DCCA9E";
    public const string NotificationsFileVariable = "BLE_NOTIFICATIONS_FILE";

    /// <summary>One write to the bracelet.</summary>
    public class Write
    {
        public string Characteristic;
        public byte[] Data;
    }

    private static readonly Queue<Action> _pending = new Queue<Action>();
    private static BluetoothLEReceiver _receiver;
    private static bool _connected;
    private static Action<string> _onDisconnected;
    private static string _subscribedCharacteristic;
    private static Action<string, byte[]> _onNotified;

    /// <summary>Whether the bracelet is in range; when false, scans report nothing.</summary>
    public static bool DevicePresent = true;

    /// <summary>Every write made to the bracelet, oldest first.</summary>
    public static readonly List<Write> Written = new List<Write>();

    public static void Initialize(bool asCentral, bool asPeripheral, Action action, Action<string> errorAction)
    {
        Post(action);
    }

    public static void DeInitialize(Action action)
    {
        _connected = false;
        _onDisconnected = null;
        _subscribedCharacteristic = null;
        _onNotified = null;
        Post(action);
    }

    /// <summary>Reports the bracelet when it is present and offers one of the services asked for (any, when none is named).</summary>
    public static void ScanForPeripheralsWithServices(string[] serviceUUIDs, Action<string, string> action)
    {
        if (!DevicePresent || action == null)
        {
            return;
        }
        if (serviceUUIDs != null && serviceUUIDs.Length > 0
            && Array.FindIndex(serviceUUIDs, u => string.Equals(u, ServiceUUID, StringComparison.OrdinalIgnoreCase)) < 0)
        {
            return;
        }
        Post(() => action(DeviceAddress, DeviceName));
    }

    public static void StopScan()
    {
    }

    /// <summary>Connecting to the bracelet reports the connection, its service and both characteristics; any other address gets no answer.</summary>
    public static void ConnectToPeripheral(string name, Action<string> connectAction, Action<string, string> serviceAction,
        Action<string, string, string> characteristicAction, Action<string> disconnectAction)
    {
        if (!DevicePresent || !string.Equals(name, DeviceAddress, StringComparison.OrdinalIgnoreCase))
        {
            return;
        }
        _connected = true;
        _onDisconnected = disconnectAction;
        Post(() =>
        {
            if (connectAction != null) connectAction(DeviceAddress);
            if (serviceAction != null) serviceAction(DeviceAddress, ServiceUUID);
            if (characteristicAction != null)
            {
                characteristicAction(DeviceAddress, ServiceUUID, NotifyCharacteristicUUID);
                characteristicAction(DeviceAddress, ServiceUUID, WriteCharacteristicUUID);
            }
        });
    }

    /// <summary>Disconnecting reports through the given action, or else through the one given at connection.</summary>
    public static void DisconnectPeripheral(string name, Action<string> action)
    {
        if (!_connected || !string.Equals(name, DeviceAddress, StringComparison.OrdinalIgnoreCase))
        {
            return;
        }
        _connected = false;
        _subscribedCharacteristic = null;
        _onNotified = null;
        Action<string> report = action ?? _onDisconnected;
        _onDisconnected = null;
        if (report != null)
        {
            Post(() => report(DeviceAddress));
        }
    }

    /// <summary>Subscribing to the notify characteristic reports the subscription, then sends the notifications of the BLE_NOTIFICATIONS_FILE, if set.</summary>
    public static void SubscribeCharacteristic(string name, string service, string characteristic,
        Action<string> notificationAction, Action<string, byte[]> action)
    {
        if (!_connected || !string.Equals(characteristic, NotifyCharacteristicUUID, StringComparison.OrdinalIgnoreCase))
        {
            return;
        }
        _subscribedCharacteristic = characteristic;
        _onNotified = action;
        if (notificationAction != null)
        {
            Post(() => notificationAction(characteristic));
        }
        string file = Environment.GetEnvironmentVariable(NotificationsFileVariable);
        if (!string.IsNullOrEmpty(file))
        {
            foreach (string line in File.ReadAllLines(file))
            {
                string text = line.Trim();
                if (text.Length > 0 && !text.StartsWith("#"))
                {
                    SimulateNotification(Array.ConvertAll(text.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries),
                        b => byte.Parse(b.StartsWith("0x") ? b.Substring(2) : b, NumberStyles.HexNumber)));
                }
            }
        }
    }

    /// <summary>Records the bytes written and confirms the write.</summary>
    public static void WriteCharacteristic(string name, string service, string characteristic, byte[] data, int length,
        bool withResponse, Action<string> action)
    {
        if (!_connected)
        {
            return;
        }
        byte[] copy = new byte[length];
        Array.Copy(data, copy, length);
        lock (Written)
        {
            Written.Add(new Write { Characteristic = characteristic, Data = copy });
        }
        if (action != null)
        {
            Post(() => action(characteristic));
        }
    }

    /// <summary>
    /// The bracelet notifies its subscriber (four bytes: colour index, two bytes logged only,
    /// reader 0xAA or 0xBB). Returns false, sending nothing, when nobody is subscribed.
    /// </summary>
    public static bool SimulateNotification(byte[] data)
    {
        Action<string, byte[]> notified = _onNotified;
        string characteristic = _subscribedCharacteristic;
        if (notified == null)
        {
            return false;
        }
        byte[] copy = (byte[])data.Clone();
        Post(() => notified(characteristic, copy));
        return true;
    }

    private static void Post(Action action)
    {
        if (action == null)
        {
            return;
        }
        lock (_pending)
        {
            _pending.Enqueue(action);
        }
        if (_receiver == null)
        {
            _receiver = new GameObject("BluetoothLEReceiver").AddComponent<BluetoothLEReceiver>();
        }
    }

    /// <summary>Runs the callbacks queued before this frame.</summary>
    internal static void Deliver()
    {
        Action[] actions;
        lock (_pending)
        {
            actions = _pending.ToArray();
            _pending.Clear();
        }
        foreach (Action action in actions)
        {
            action();
        }
    }
}

/// <summary>The hidden object whose Update delivers the plug-in's callbacks.</summary>
public class BluetoothLEReceiver : MonoBehaviour
{
    void Update()
    {
        BluetoothLEHardwareInterface.Deliver();
    }
}
