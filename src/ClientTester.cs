/*
 * Wires the chat UI to the shared ChatClient. The connect button submits the host and user name. A
 * successful connection logs in and removes the blocking overlay. Incoming chat lines are appended
 * to the chat text, and any disconnect reconnects to the same host on port 9999. The spam button
 * sends random phrases.
 */
using Renvetra;
using Renvetra.Network;
using UnityEngine;
using UnityEngine.UI;

public class ClientTester : MonoBehaviour
{
    public GameObject Blocker;

    public InputField Server;
    public InputField Name;
    public Button ConnectButton;

    public Button SpamButton;

    public Text ChatText;

    private RandomMessageGenerator _rng;
    private ChatClient _client;
    private string _server;
    private int _port = 9999;

    void Start()
    {
        // Relies on ChatClient's Awake having set Instance before this Start runs.
        _client = ChatClient.Instance;
        _rng = gameObject.AddComponent<RandomMessageGenerator>();

        ConnectButton.onClick.AddListener(() =>
        {
            // Stays disabled afterwards, so a second click cannot start another connect.
            ConnectButton.interactable = false;

            _server = Server.text;
            _client.User.Name = Name.text;

            _client.Connect(_server, _port);
        });
        _client.OnConnect = () =>
        {
            _client.Login();
            Destroy(Blocker);
        };
        _client.OnChat = msg =>
        {
            // "hh" is a 12-hour clock, so a message sent at 14:05 shows as [02:05].
            ChatText.text += "[" + msg.Time.ToString("hh:mm") + "]:" + msg.Message + "\n";
        };
        _client.OnDisconnect = () =>
        {
            _client.Connect(_server, _port);
        };

        SpamButton.onClick.AddListener(() => _client.Send(_rng.Next));
    }
}
