/*
 * Drives a single Bluetooth LE bracelet connection through a timed state machine and keeps the
 * bracelet's two LEDs in step with requested colors. Callers move it along with StartScan,
 * Reconnect and Disconnect. Each state change sets a short delay, and Update runs that state's
 * Bluetooth call once the delay runs out; the library callbacks then set the next state. Once
 * connected, Update writes LED1 and then, from that write's callback, LED2, holding _writingColor
 * until both are done so Update never starts a second chain. Incoming 4-byte notifications are
 * mapped through ALL_COLORS to a palette entry and raised through onTreasureChanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class BraceletManager : MonoBehaviour
{
    /// <summary>
    /// Update has a delayed action only for Initializing, Scanning, Connecting and Subscribing, run
    /// once the delay set with them runs out; None, Connected and Failed have no delayed action.
    /// </summary>
    public enum State {
        None,
        Initializing,
        Scanning,
        Connecting,
        Subscribing,
        Connected,
        Failed
    }

    public enum LED {
        LED1,
        LED2,
    }

    /// <summary>
    /// Raised from a bracelet notification, carrying the LED taken from the reader byte and the
    /// palette entry selected by the color index.
    /// </summary>
    [Serializable] public class TreasureChangedEvent : UnityEvent<LED, NamedColor> { }

    /// <summary>
    /// Immutable palette entry; DeviceIndex equals the entry's position in ALL_COLORS, which lets a
    /// received index select it directly.
    /// </summary>
    public class NamedColor {
        public NamedColor(int deviceIndex, string name, Mood mood, Color color) {
            this.DeviceIndex = deviceIndex;
            this.Name = name;
            this.Mood = mood;
            this.Color = color;
        }

        public int DeviceIndex { get; private set; }
        public string Name { get; private set; }
        public Mood Mood { get; private set; }
        public Color Color { get; private set; }
    }

    /// <summary>
    /// Built once in Start from ALL_COLORS, keyed by mood. Where moods repeat, the later entry
    /// wins, so GlimmerGlam maps to Turquoise rather than Teal and Other maps to Deep Blue.
    /// </summary>
    private static Dictionary<Mood, NamedColor> _colorMap;

    // RGB(A), 255 = 1
    static readonly NamedColor[] ALL_COLORS = {
        new NamedColor(0, "None",       Mood.Other,          new Color(  0,   0,   0)),
        new NamedColor(1, "Red",        Mood.FeistyFury,     new Color(255,   0,   0, 255) / 255f),
        new NamedColor(2, "Orange",     Mood.WackyShocks,    new Color(255,  48,   0, 255) / 255f),
        new NamedColor(3, "Yellow",     Mood.FunnySunbeam,   new Color(255, 105,   0, 255) / 255f),
        new NamedColor(4, "Apple",      Mood.ScaredySocks,   new Color(210, 255,   0, 255) / 255f),
        new NamedColor(5, "Teal",       Mood.GlimmerGlam,    new Color(  0, 255,  60, 255) / 255f),
        new NamedColor(6, "Green",      Mood.MellonOut,      new Color(  0, 255,   0, 255) / 255f),
        new NamedColor(7, "Turquoise",  Mood.GlimmerGlam,    new Color(  0, 255, 128, 255) / 255f),
        new NamedColor(8, "Blue",       Mood.SadScoops,      new Color(  0, 180, 255, 255) / 255f),
        new NamedColor(9, "Purple",     Mood.RiskyRascal,    new Color(115,   0, 215, 255) / 255f),
        new NamedColor(10,"Lavender",   Mood.Other,          new Color(115,   0, 100, 255) / 255f),
        new NamedColor(11,"Pink",       Mood.CheeriePie,     new Color(255,  37, 117, 255) / 255f),
        new NamedColor(12,"Fuchsia",    Mood.Other,          new Color(255,   0,  55, 255) / 255f),
        new NamedColor(13,"White",      Mood.MixyMarvellous, new Color(255, 255, 255, 255) / 255f),
        new NamedColor(14,"Deep Blue",  Mood.Other,          new Color(  0,   0, 255, 255) / 255f),
    };

    /// <summary>
    /// The service filters the scan and is checked again when characteristics are discovered; the
    /// read characteristic is subscribed for notifications, and the write characteristic receives
    /// each LED color.
    /// </summary>
    public const string BRACELET_SERVICE_UUID = "6E40BB00-B5A3-F393-E0A9-E50E24DCCA9E";
    public const string BRACELET_READ_COLOR_CHARACTERISTIC_UUID = "6E40BB01-B5A3-F393-E0A9-E50E24DCCA9E";
    public const string BRACELET_WRITE_COLOR_CHARACTERISTIC_UUID = "6E40BB02-B5A3-F393-E0A9-E50E24DCCA9E";
    /// <summary>
    /// An LED byte goes last in every color write to pick the target LED; a reader byte arrives
    /// last in each notification and tells which treasure slot changed.
    /// </summary>
    public const byte LED_1 = 0xCA;
    public const byte LED_2 = 0xCB;
    public const byte READER_1 = 0xAA;
    public const byte READER_2 = 0xBB;

    /// <summary>
    /// Seconds between forced rewrites of the target colors while nothing has changed.
    /// </summary>
    const float ColorRefreshTime = 15f;

    public static BraceletManager Instance { get; private set; }
    public State CurrentState { get; private set; }
    public string DeviceId { get; private set; }
    public NamedColor Treasure1 { get; private set; }
    public NamedColor Treasure2 { get; private set; }

    public TreasureChangedEvent onTreasureChanged;

    /// <summary>
    /// Last colors confirmed written and colors wanted, per LED. A null target is written as black,
    /// and two nulls compare equal, so at start nothing counts as changed.
    /// </summary>
    Color? _lastColor1, _lastColor2;
    Color? _targetColor1, _targetColor2;
    /// <summary>
    /// True while a two-write chain is in flight; Color2Written, Color2Flashed or a disconnect
    /// clears it.
    /// </summary>
    bool _writingColor = false;

    /// <summary>
    /// _delay counts down to the current state's one-shot action; _timeUntilUpdate counts down to
    /// the next forced color refresh.
    /// </summary>
    float _delay = 0;
    float _timeUntilUpdate = 0;

    /// <summary>
    /// When set, Connecting dials every id, and each connection that reports in disconnects the
    /// other ids and becomes DeviceId.
    /// </summary>
    private string[] _deviceIds;

    /// <summary>
    /// Only the first instance builds the mood map and becomes Instance; later instances leave both
    /// alone.
    /// </summary>
    void Start() {
        if (Instance == null) {
            _colorMap = new Dictionary<Mood, NamedColor>();
            foreach (var c in ALL_COLORS) {
                _colorMap[c.Mood] = c;
            }

            Instance = this;
        }
    }

    /// <summary>
    /// Initialize succeeded. With no known device id and no candidate list the manager scans;
    /// otherwise it connects straight away, which is the path Reconnect sets up.
    /// </summary>
    void OnInitialized() {
        if (string.IsNullOrEmpty(DeviceId) && _deviceIds == null) {
            SetState(State.Scanning, 0.1f);
            SetStatus("Scanning...");
        } else {
            SetState(State.Connecting, 0.1f);
            SetStatus("Connecting...");
        }
    }

    void OnInitializeFailed(string error) {
        SetState(State.Failed, 0.1f);
        SetStatus("Failed Initializing");
    }

    /// <summary>
    /// Expands a 4-character short UUID into the Bluetooth base UUID and upper-cases the result so
    /// it compares equal to the constants; for example "ABCD" becomes
    /// "0000ABCD-0000-1000-8000-00805F9B34FB".
    /// </summary>
    static string NormalizeUUID(string uuid) {
        if (uuid.Length == 4) {
            return ("0000" + uuid + "-0000-1000-8000-00805f9b34fb").ToUpperInvariant();
        }

        return uuid.ToUpperInvariant();
    }

    /// <summary>
    /// Color syncing runs first and only while Connected; the delayed state action runs after it in
    /// the same frame.
    /// </summary>
    void Update() {
        if (CurrentState == State.Connected && !_writingColor) {
            // A pending flash takes priority over the target colors and, unlike a refresh, ignores
            // the timer.
            if (_flashColor != null) {
                _writingColor = true;
                WriteColor(LED_1, _flashColor.Value, Color1Flashed);
            } else {
                _timeUntilUpdate -= Time.deltaTime;
                // The write is skipped only while the refresh timer is still running and both LEDs
                // already show their targets. For example, on the first Connected frame the timer
                // starts at 0 and goes negative, so black is written to each LED because no target
                // is set.
                if (_timeUntilUpdate > 0 && _lastColor1 == _targetColor1 && _lastColor2 == _targetColor2) {
                    // pass
                } else {
                    _writingColor = true;
                    var toWrite = _targetColor1 ?? Color.black;
                    WriteColor(LED_1, toWrite, () => Color1Written(toWrite));
                }
            }
        }
        // _delay stays negative between state changes, so this block is skipped until SetState
        // arms it again. For example, SetState(Scanning, 0.1f) lets about 0.1 s of frames pass,
        // then starts the scan exactly once and leaves _delay below zero.
        if (_delay >= 0f) {
            _delay -= Time.deltaTime;
            if (_delay >= 0f) {
                return;
            }

            switch (CurrentState) {
                case State.Initializing:
                    BluetoothLEHardwareInterface.Initialize(true, false, OnInitialized, OnInitializeFailed);
                    break;
                case State.Scanning:
                    BluetoothLEHardwareInterface.ScanForPeripheralsWithServices(new string[] { BRACELET_SERVICE_UUID }, OnDeviceFound);
                    break;
                case State.Connecting:
                    // Every candidate id is dialed; OnDeviceConnected then drops the others.
                    if (_deviceIds != null) {
                        foreach (var id in _deviceIds) {
                            BluetoothLEHardwareInterface.ConnectToPeripheral(id, OnDeviceConnected, null, OnCharacteristicFound, OnDeviceDisconnected);
                        }
                    } else {
                        BluetoothLEHardwareInterface.ConnectToPeripheral(DeviceId, OnDeviceConnected, null, OnCharacteristicFound, OnDeviceDisconnected);
                    }
                    break;
                case State.Subscribing:
                    BluetoothLEHardwareInterface.SubscribeCharacteristic(DeviceId, BRACELET_SERVICE_UUID,
                        BRACELET_READ_COLOR_CHARACTERISTIC_UUID, OnSubscribed, OnTreasureChanged);
                    break;
            }
        }
    }

    /// <summary>
    /// Second link of the refresh chain: it runs from LED1's write callback and only then starts
    /// LED2's write, so the two writes are never sent at once.
    /// </summary>
    void Color1Written(Color color) {
        _lastColor1 = color;

        var toWrite = _targetColor2 ?? Color.black;
        WriteColor(LED_2, toWrite, () => Color2Written(toWrite));
    }

    /// <summary>
    /// End of the chain: reopens Update for writes and restarts the 15-second refresh timer.
    /// </summary>
    void Color2Written(Color color) {
        _lastColor2 = color;

        _writingColor = false;
        _timeUntilUpdate = ColorRefreshTime;
    }

    /// <summary>
    /// The first matching advertiser wins: its address is kept and the scan is stopped before
    /// connecting.
    /// </summary>
    void OnDeviceFound(string address, string name) {
        DeviceId = address;
        SetState(State.Connecting, 0.1f);
        SetStatus("Found Device");
        BluetoothLEHardwareInterface.StopScan();
    }

    /// <summary>
    /// With a candidate list, whichever device connects disconnects the rest (ids compared
    /// case-insensitively) and becomes DeviceId.
    /// </summary>
    void OnDeviceConnected(string address) {
        if (_deviceIds != null) {
            foreach (var id in _deviceIds) {
                if (id.ToUpperInvariant() != address.ToUpperInvariant()) {
                    BluetoothLEHardwareInterface.DisconnectPeripheral(id, null);
                }
            }

            DeviceId = address;
            SetStatus("Reconnected");
        } else {
            SetStatus("Connected");
        }
    }

    /// <summary>
    /// Only the bracelet's read characteristic leads on to Subscribing, after a 2-second wait;
    /// every other service or characteristic is ignored.
    /// </summary>
    void OnCharacteristicFound(string address, string service, string characteristic) {
        string normService = NormalizeUUID(service);
        string normChar = NormalizeUUID(characteristic);
        if (normService == BRACELET_SERVICE_UUID && normChar == BRACELET_READ_COLOR_CHARACTERISTIC_UUID) {
            SetState(State.Subscribing, 2f);
            SetStatus("Subscribing");
        }
    }

    /// <summary>
    /// Clearing _writingColor here means a write chain cut off by the disconnect does not block
    /// writes after the next connection. Deinitializing ends in OnDeinitialized, which returns to
    /// None.
    /// </summary>
    void OnDeviceDisconnected(string address) {
        SetStatus("Disconnected");
        _writingColor = false;
        BluetoothLEHardwareInterface.DeInitialize(OnDeinitialized);
    }

    void OnDeinitialized() {
        SetState(State.None);
    }

    void OnSubscribed(string characteristic) {
        LocalyticsManager.TagBraceletConnect();
        SetState(State.Connected);
        SetStatus("Subscribed");
    }

    /// <summary>
    /// Payloads must be exactly 4 bytes: byte 0 is the palette index and byte 3 the reader, so 03
    /// .. .. AA selects Yellow on LED1. Any reader byte other than READER_1 counts as LED2, and
    /// indices past the palette are logged and then dropped.
    /// </summary>
    void OnTreasureChanged(string characteristic, byte[] data) {
        if (data.Length != 4) return;

        var reader = data[3];
        var index = data[0]; // "RGB" index that arduino wonders sends on BLE
        SetStatus(string.Format("{0:X2} {1:X2} {2:X2} {3:X2}", data[0], data[1], data[2], data[3]));
        if (index >= ALL_COLORS.Length) {
            return;
        }

        var led = reader == READER_1 ? LED.LED1 : LED.LED2;
        // Listeners run before Treasure1 and Treasure2 are updated, so reading those properties
        // inside a handler gives the previous entry.
        if (onTreasureChanged != null) {
            onTreasureChanged.Invoke(led, ALL_COLORS[index]);
        }

        if (reader == READER_1) {
            Treasure1 = ALL_COLORS[index];
        } else {
            Treasure2 = ALL_COLORS[index];
        }
    }

    /// <summary>
    /// Every state change re-arms the delayed action; a delay of 0 still runs it on the next frame.
    /// </summary>
    void SetState(State state, float delay = 0) {
        _delay = delay;
        CurrentState = state;
    }

    void SetStatus(string status) {
        Debug.Log("BTLE: " + status);
    }

    /// <summary>
    /// From Connecting with a candidate list, drops all candidates and scans after 0.5 s. From None
    /// or Failed, forgets any device and reinitializes, which leads to a scan. From any other state
    /// it only logs.
    /// </summary>
    public void StartScan() {
        if (CurrentState == State.Connecting && _deviceIds != null) {
            SetStatus("Disconnecting from: " + string.Join(" ,", _deviceIds));

            foreach (var id in _deviceIds) {
                BluetoothLEHardwareInterface.DisconnectPeripheral(id, null);
            }

            _deviceIds = null;
            SetState(State.Scanning, 0.5f);
            SetStatus("Scanning...");
        } else if (CurrentState == State.None || CurrentState == State.Failed) {
            DeviceId = null;
            _deviceIds = null;
            SetState(State.Initializing, 0.1f);
            SetStatus("Initializing...");
        } else {
            SetStatus("Unable to scan from " + CurrentState + " state.");
        }
    }

    /// <summary>
    /// Only from None or Failed; the given id is then connected directly instead of scanned for.
    /// </summary>
    public void Reconnect(string deviceId) {
        // Calls made in any other state are ignored without logging.
        if (CurrentState == State.None || CurrentState == State.Failed) {
            DeviceId = deviceId;
            SetState(State.Initializing, 0.1f);
            SetStatus("Initializing...");
        }
    }

    /// <summary>
    /// Sends blue, green, red and then the LED byte, each channel scaled from 0..1 to 0..255; for
    /// example r = 0.5 gives 127.5, which Convert.ToByte rounds to 128. Channels outside 0..1 make
    /// Convert.ToByte throw an OverflowException. wrote runs from the write callback, after the
    /// bytes are sent.
    /// </summary>
    public void WriteColor(byte led, Color color, Action wrote = null) {
        var bytes = new byte[4];
        bytes[0] = Convert.ToByte(color.b * 255f);
        bytes[1] = Convert.ToByte(color.g * 255f);
        bytes[2] = Convert.ToByte(color.r * 255f);
        bytes[3] = led;

        var colorText = color.ToString();
        var ledName = led == LED_1 ? "LED1" : "LED2";
        SetStatus(string.Format("Writing Color {0} to {1}", colorText, ledName));
        BluetoothLEHardwareInterface.WriteCharacteristic(DeviceId, BRACELET_SERVICE_UUID,
            BRACELET_WRITE_COLOR_CHARACTERISTIC_UUID, bytes, bytes.Length, true, (characteristic) => {
            SetStatus(string.Format("Wrote Color {0} to {1}", colorText, ledName));

            if (wrote != null) {
                wrote();
            }
        });
    }

    /// <summary>
    /// Undoes whatever the current state has started; None and Failed have nothing to undo and are
    /// ignored. Paths that disconnect DeviceId finish through OnDeviceDisconnected and the others
    /// deinitialize directly; each path leads to OnDeinitialized, which sets None once the library
    /// calls back.
    /// </summary>
    public void Disconnect() {
        SetStatus("Disconnecting");
        switch (CurrentState) {
            case State.Initializing:
                BluetoothLEHardwareInterface.DeInitialize(OnDeinitialized);
                break;
            case State.Scanning:
                BluetoothLEHardwareInterface.StopScan();
                BluetoothLEHardwareInterface.DeInitialize(OnDeinitialized);
                break;
            case State.Connecting:
                if (_deviceIds != null) {
                    foreach (var id in _deviceIds) {
                        BluetoothLEHardwareInterface.DisconnectPeripheral(id, null);
                    }

                    BluetoothLEHardwareInterface.DeInitialize(OnDeinitialized);
                } else {
                    BluetoothLEHardwareInterface.DisconnectPeripheral(DeviceId, OnDeviceDisconnected);
                }

                break;
            case State.Subscribing:
            case State.Connected:
                BluetoothLEHardwareInterface.DisconnectPeripheral(DeviceId, OnDeviceDisconnected);
                break;
        }
    }

    /// <summary>
    /// Pending flash color; Update starts writing it to both LEDs once no chain is running.
    /// </summary>
    private Color? _flashColor = null;

    /// <summary>
    /// Only records the color; nothing is sent until the next Update while Connected.
    /// </summary>
    public void FlashColor(Color color) {
        _flashColor = color;
    }

    void Color1Flashed() {
        _lastColor1 = _flashColor;

        WriteColor(LED_2, _flashColor.Value, Color2Flashed);
    }

    /// <summary>
    /// Zeroing the timer makes the next Update write the target colors back over the flash.
    /// </summary>
    void Color2Flashed() {
        _lastColor2 = _flashColor;

        _flashColor = null;
        _writingColor = false;
        _timeUntilUpdate = 0f;
    }

    /// <summary>
    /// Only records the targets; Update writes them once they differ from the last written colors
    /// or the refresh timer runs out.
    /// </summary>
    public void SetColors(Color color1, Color color2) {
        _targetColor1 = color1;
        _targetColor2 = color2;
    }

    /// <summary>
    /// Writes a palette entry at once, outside the _writingColor chain, and is ignored unless
    /// Connected. value must be a valid ALL_COLORS index (0 to 14). _lastColor1 is not changed, so
    /// the next refresh writes the target over it.
    /// </summary>
    public void SetColor1(int value, Action wrote = null) {
        if (CurrentState == State.Connected) {
            WriteColor(LED_1, ALL_COLORS[value].Color, wrote);
        }
    }

    public void SetColor2(int value, Action wrote = null) {
        if (CurrentState == State.Connected) {
            WriteColor(LED_2, ALL_COLORS[value].Color, wrote);
        }
    }
}
