using UnityEngine;
using UnityEngine.UI;
using EasyNetwork;
using EasyNetwork.Events;

/// <summary>
/// Login controller.
/// </summary>
public class LoginController : MonoBehaviour
{
	/// <summary>
	/// The username.
	/// </summary>
	public static string Username = "NA";

	/// <summary>
	/// The username TF.
	/// </summary>
	public InputField UsernameTF;
	/// <summary>
	/// The ip address TF.
	/// </summary>
	public InputField IpAddressTF;
	/// <summary>
	/// The port TF.
	/// </summary>
	public InputField PortTF;

    public Transform attemptingWindow;

	/// <summary>
	/// Hosts the server.
	/// </summary>
    public void HostBT()
    {
        // Port and address are passed as raw field text. Any parsing happens in NetworkController.
        NetworkController.Instance.HostServer(PortTF.text);

        InitializeUsername();
    }

	/// <summary>
	/// Joins the server.
	/// </summary>
    public void JoinBT()
    {
        NetworkController.Instance.JoinServer(PortTF.text, IpAddressTF.text);

        InitializeUsername();
    }

	/// <summary>
	/// Applies the username to the controller.
	/// </summary>
	public void InitializeUsername()
	{
		// An empty field is stored as empty here. HeroCustomizeController substitutes "NA" when it
		// sends the name.
		Username = UsernameTF.text;
	}

	void OnEnable()
    {
        EZN.OnAttemptToConnect += OnAttemptToConnect;
        EZN.OnError += OnError;

        // This is checked because OnEnable can run before EnvironmentController.Instance is
        // assigned.
        if (EnvironmentController.Instance)
        {
            EnvironmentController.Instance.LoginTransform.gameObject.SetActive(true);
        }
    }

    void OnDisable()
    {
        EZN.OnAttemptToConnect -= OnAttemptToConnect;    
        EZN.OnError -= OnError;

        Transform loginTransform = EnvironmentController.Instance ? EnvironmentController.Instance.LoginTransform : null;
        if (loginTransform != null)
        {
            loginTransform.gameObject.SetActive(false);
        }
    }

    void OnError(string e)
    {
        NetworkController.Instance.DisplayMessage(e);
    }

    void OnAttemptToConnect()
    {
        // Disabling this object also runs OnDisable, which unsubscribes these handlers and hides
        // LoginTransform.
        attemptingWindow.gameObject.SetActive(true);

        gameObject.SetActive(false);
    }
}
