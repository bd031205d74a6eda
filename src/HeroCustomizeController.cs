using UnityEngine;
using EasyNetwork;
using EasyNetwork.Events;

/// <summary>
/// HeroCustomize controller.
/// </summary>
public class HeroCustomizeController : MonoBehaviour 
{
	/// <summary>
	/// The current hands id.
    /// </summary>
    public int HandsId;
	/// <summary>
	/// The current feet id.
    /// </summary>
    public int FeetId;
	/// <summary>
	/// The current chest id.
    /// </summary>
    public int ChestId;
	/// <summary>
	/// The current head id.
    /// </summary>
    public int HeadId;
	/// <summary>
	/// The current shoulders id.
    /// </summary>
    public int ShouldersId;
	/// <summary>
	/// The current cape id.
    /// </summary>
    public int CapeId;
	/// <summary>
	/// The current left hand id.
    /// </summary>
    public int LeftHandId;
	/// <summary>
	/// The current right hand id.
    /// </summary>
    public int RightHandId;

	/// <summary>
	/// Continues to environment.
	/// </summary>
    public void ContinueBT()
    {
        // MMOController handles the Initialized key by creating the network player for this
        // connection.
        EasyNetwork.EZN.SetCurrentProperty("Initialized", true);

        gameObject.SetActive(false);

        CameraController.Instance.SetCamera(0);
    }

    void OnEnable()
    {
        // This polls every 0.2 s because the connection, or a client's id from the server, may not
        // exist yet when the panel opens. OnConnected also runs it at once.
        InvokeRepeating("InitializePlayer", .2f, .2f);

        // Camera 1 is used while customizing. ContinueBT switches back to camera 0.
        CameraController.Instance.SetCamera(1);

        EZN.OnError += OnError;
        EZN.OnConnected += OnConnected;

        // Ids are zeroed on every enable. The first poll is 0.2 s away, so the first send uses
        // zeros.
        Reset();
    }

    void OnDisable()
    {
        EZN.OnError -= OnError;
        EZN.OnConnected -= OnConnected;
    }
    
    void InitializePlayer()
    {
        if (EasyNetwork.EZN.Connected && (EasyNetwork.EZN.IsServer || EasyNetwork.EZN.CurrentId != 0))
        {
            // An empty username is sent as "NA".
            EasyNetwork.EZN.SetCurrentProperty("Username", LoginController.Username == string.Empty ? "NA" : LoginController.Username);

            EasyNetwork.EZN.SetCurrentProperty("HandsId", HandsId);
            EasyNetwork.EZN.SetCurrentProperty("FeetId", FeetId);
            EasyNetwork.EZN.SetCurrentProperty("ChestId", ChestId);
            EasyNetwork.EZN.SetCurrentProperty("HeadId", HeadId);
            EasyNetwork.EZN.SetCurrentProperty("ShouldersId", ShouldersId);
            EasyNetwork.EZN.SetCurrentProperty("CapeId", CapeId);
            EasyNetwork.EZN.SetCurrentProperty("LeftHandId", LeftHandId);
            EasyNetwork.EZN.SetCurrentProperty("RightHandId", RightHandId);
            EasyNetwork.EZN.SetCurrentProperty("OrganicObjectInfo", OrganicFactory.CreateOrganic(EasyNetwork.EZN.CurrentId.ToString(), Vector3.zero));

            // Initialized is set after the armour ids and organic info, and stays false until
            // ContinueBT sets it to true.
            EasyNetwork.EZN.SetCurrentProperty("Initialized", false);

            // Polling stops after the first send, whether this ran from the timer or from
            // OnConnected.
            CancelInvoke("InitializePlayer");                               
        }
    }

	/// <summary>
	/// Occurs when on connected.
	/// </summary>
    void OnConnected()
    {
        InitializePlayer();
    }

    void OnError(string e)
    {
        NetworkController.Instance.DisplayMessage(e);
    }

	/// <summary>
	/// Reset.
	/// </summary>
	void Reset()
	{
		HandsId = 0;
		FeetId = 0;
		ChestId = 0;
		HeadId = 0;
		ShouldersId = 0;
		CapeId = 0;
		LeftHandId = 0;
		RightHandId = 0;
	}
}
