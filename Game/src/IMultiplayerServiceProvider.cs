using System;
using System.Linq.Expressions;

/// <summary>
/// Schnittstelle für das ansprechen von Multiplayerfunktionen.
/// </summary>
public interface IMultiplayerServiceProvider
{

    /// <summary>
    /// Gesetzt wenn ein Match zustande gekommen ist.
    /// </summary>
    event Action MatchReady;
    
    /// <summary>
    /// Es ereignet sich wenn das Match aus mittel dem verlust eines Netzpartner's nicht mehr Valide ist.
    /// </summary>
    event Action MatchDroped;

    /// <summary>
    /// Gesetzt wenn ein Paket von einem Netzpartner empfangen wurde.
    /// </summary>
    event Action<byte[]> MessageRecived;

    /// <summary>
    /// Carries the answer to CheckOnlineStatus, true when online. Since CheckOnlineStatus returns
    /// void, the result only reaches callers through this event, so subscribe before calling; a
    /// handler added afterwards can miss a result raised during the call. Peer ids are the strings
    /// from GetMyPeerId and GetPeers. GetPeerCount includes this device, so a two-player match
    /// reports 2.
    /// </summary>
    event Action<Boolean> OnlineStatusResault;

    /// <summary>
    /// Kann aufgerufen werden, wenn die Plattformkonnektivität nicht prüft
    /// ob wir online sind.
    /// </summary>
    void CheckOnlineStatus();

    /// <summary>
    /// Liefert true wenn ein Match aufgebaut ist.
    /// </summary>
    Boolean IsMatchActive { get; }

    /// <summary>
    /// Versucht ein Netzwerkmatch aufzubauen.
    /// </summary>
    /// <param name="minPlayer">Minimalanzahl der Teilnehmer</param>
    /// <param name="maxPlayer">Maximalzahl der Teilnehmer.</param>
    /// <param name="gameModeId">Die GameModeId wird benötigt um im MatchCode die Gamemode zu kodieren (im Networkprovider als int)</param>
    void CreateMatch(Int32 minPlayer, Int32 maxPlayer, Int32 gameModeId);
    
    /// <summary>
    /// verlässt das Netzwerk und löscht das currentmatch
    /// </summary>
    void LeaveMatch();

    /// <summary>
    /// Sendet ein Paket an Das mit dem übergebenen Peer verbundene Gerät.
    /// </summary>
    /// <param name="peerId">Der Peer der das Paket empfangen soll</param>
    /// <param name="message">Die Rohen Bytes die als Nachricht gesendet werden sollen.</param>
    void SendMessageToPeer(String peerId, Byte[] message);

    /// <summary>
    /// Sendet an alle in der Liste übergebenen Peers das übergebene Sendepacket.
    /// </summary>
    /// <param name="peerIds">Eine Liste von Peer's die das Paket empfangen sollen.</param>
    /// <param name="message">Die Rohen Bytes des Pakets.</param>
    void SendMessageToPeers(String[] peerIds, Byte[] message);

    /// <summary>
    /// Sendet an alle Peer's ein Paket.
    /// </summary>
    /// <param name="message">Das Paket welches versendet werden soll.</param>
    void SendMessageToAllPeers(Byte[] message);


    // Hilfsmethoden


    /// <summary>
    /// Die Peer ID dieses Gerätes.
    /// </summary>
    String GetMyPeerId();

    /// <summary>
    /// Anzahl der Peers einschließlich ich.
    /// </summary>
    int GetPeerCount();

    /// <summary>
    /// Liste alle Peers.
    /// </summary>
    String[] GetPeers();

    /// <summary>
    /// Liefert den Name des Peers.
    /// </summary>
    String GetPeerName(String peerId);
}
