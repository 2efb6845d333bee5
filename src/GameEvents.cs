/*
 * Event payload classes published through EventsBus. Each class carries only the data its
 * listeners read, set once in its constructor. LevelFinishedEvent and StarGainedEvent carry no
 * data; the event type itself is the message.
 */
using System;

    public class CameraModeChangedEvent : IEvent
    {
        public CameraModes CameraMode;

        public CameraModeChangedEvent(CameraModes cameraMode)
        {
            CameraMode = cameraMode;
        }
    }

    public class CharacterRestoredEvent : IEvent
    {
        public SpawnReason DieReason;
        
        /// <summary>
        /// Defaults to SpawnReason.Other when the caller gives no reason.
        /// </summary>
        public CharacterRestoredEvent(SpawnReason dieReason = SpawnReason.Other)
        {
            DieReason = dieReason;
        }
    }

    public class CoinCollectedEvent : IEvent
    {
        public CoinController.CoinType Type;
        
        public CoinCollectedEvent(CoinController.CoinType type)
        {
            Type = type;
        }
    
    }

    public class FingerObjectActivated : IEvent
    {
        /// <summary>
        /// The finger object whose touch state changed, so listeners can tell which object fired
        /// the event.
        /// </summary>
        public BaseFingerObject Sender;
        public FingerObjectActivated(BaseFingerObject sender)
        {
            Sender = sender;
        }
    }

    public class FingerObjectDeactivated : IEvent
    {
        public BaseFingerObject Sender;
        public FingerObjectDeactivated(BaseFingerObject sender)
        {
            Sender = sender;
        }
    }

    public class KeyCollectedEvent : IEvent
    {
        public DoorKeyType KeyType;

        public KeyCollectedEvent(DoorKeyType keyType)
        {
            KeyType = keyType;
        }
    }

    public class LevelFinishedEvent : IEvent
    {
    }

    public class StarGainedEvent : IEvent
    {        
    }
