// Stand-in for the Google Play Games plug-in: real-time multiplayer. There is no server: a room
// holds the local player and one opponent; what is sent is kept in SentMessages, and a host
// delivers the opponent's messages by calling Listener.OnRealTimeMessageReceived itself.
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public interface RealTimeMultiplayerListener
    {
        void OnRoomSetupProgress(float percent);
        void OnRoomConnected(bool success);
        void OnLeftRoom();
        void OnParticipantLeft(Participant participant);
        void OnPeersConnected(string[] participantIds);
        void OnPeersDisconnected(string[] participantIds);
        void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data);
    }

    public class Participant
    {
        public Participant(string participantId, string displayName)
        {
            ParticipantId = participantId;
            DisplayName = displayName;
        }

        public string ParticipantId { get; private set; }
        public string DisplayName { get; private set; }
    }

    public class Invitation
    {
        public Invitation(string invitationId, Participant inviter, int variant)
        {
            InvitationId = invitationId;
            Inviter = inviter;
            Variant = variant;
        }

        public string InvitationId { get; private set; }
        public Participant Inviter { get; private set; }
        public int Variant { get; private set; }
    }

    public class RealTimeMultiplayerClient
    {
        private readonly Participant self = new Participant("p_self", "Player");
        private List<Participant> room;
        private Invitation accepted;

        /// <summary>The listener of the last room operation (kept so a host can reach it).</summary>
        public RealTimeMultiplayerListener Listener { get; private set; }
        /// <summary>Everything sent, in order, each with a copy of its bytes.</summary>
        public List<(bool Reliable, string ParticipantId, byte[] Data)> SentMessages { get; } =
            new List<(bool Reliable, string ParticipantId, byte[] Data)>();
        /// <summary>Invitations received and neither accepted nor declined.</summary>
        internal List<Invitation> Inbox { get; } = new List<Invitation>();

        public void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener)
        {
            Open(listener, new Participant("p_opponent", "Opponent"), null);
        }

        public void CreateWithInvitationScreen(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener)
        {
            CreateQuickGame(minOpponents, maxOpponents, variant, listener);
        }

        // The inbox picks the newest invitation; with none the user can only close it.
        public void AcceptFromInbox(RealTimeMultiplayerListener listener)
        {
            Accept(listener, Inbox.Count > 0 ? Inbox[Inbox.Count - 1] : null);
        }

        public void AcceptInvitation(string invitationId, RealTimeMultiplayerListener listener)
        {
            Accept(listener, Inbox.Find(i => i.InvitationId == invitationId));
        }

        public void DeclineInvitation(string invitationId)
        {
            Inbox.RemoveAll(i => i.InvitationId == invitationId);
        }

        public Invitation GetInvitation()
        {
            return accepted;
        }

        public void ShowWaitingRoomUI()
        {
        }

        public Participant GetSelf()
        {
            return self;
        }

        public List<Participant> GetConnectedParticipants()
        {
            return room == null ? new List<Participant>() : new List<Participant>(room);
        }

        public Participant GetParticipant(string participantId)
        {
            return room == null ? null : room.Find(p => p.ParticipantId == participantId);
        }

        public void SendMessage(bool reliable, string participantId, byte[] data)
        {
            SentMessages.Add((reliable, participantId, (byte[])data.Clone()));
        }

        public void LeaveRoom()
        {
            if (room == null)
                return;
            room = null;
            accepted = null;
            Listener.OnLeftRoom();
        }

        private void Accept(RealTimeMultiplayerListener listener, Invitation invitation)
        {
            if (invitation == null)
            {
                Listener = listener;
                listener.OnRoomConnected(false);
                return;
            }
            Inbox.Remove(invitation);
            Open(listener, invitation.Inviter ?? new Participant("p_opponent", "Opponent"), invitation);
        }

        private void Open(RealTimeMultiplayerListener listener, Participant opponent, Invitation invitation)
        {
            Listener = listener;
            accepted = invitation;
            room = new List<Participant> { self, opponent };
            // The service lists a room's participants sorted by their ids.
            room.Sort((a, b) => string.CompareOrdinal(a.ParticipantId, b.ParticipantId));
            listener.OnRoomSetupProgress(50f);
            if (room != null) // the listener may have left the room during setup
                listener.OnRoomConnected(true);
        }
    }
}
