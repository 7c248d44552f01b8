// Stand-in for Vuforia.TrackableBehaviour: a tracked target with a name and a tracking status. No
// camera recognises anything here: SetStatus (stand-in only) plays the tracker, e.g. the example's
// "show <card>" / "hide <card>", and each change reaches every registered handler.
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public abstract class TrackableBehaviour : MonoBehaviour
    {
        public enum Status
        {
            NOT_FOUND = -1,
            UNKNOWN = 0,
            DETECTED = 2,
            TRACKED = 3,
            EXTENDED_TRACKED = 4
        }

        [SerializeField] protected string mTrackableName = "";

        Status status = Status.UNKNOWN;
        readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();

        public string TrackableName
        {
            get { return mTrackableName; }
            set { mTrackableName = value; }
        }

        public void RegisterTrackableEventHandler(ITrackableEventHandler trackableEventHandler)
        {
            if (!handlers.Contains(trackableEventHandler))
                handlers.Add(trackableEventHandler);
        }

        /// <summary>
        /// Stand-in only: the tracker's verdict. A new status is stored and passed, with the one
        /// before it, to every registered handler; the same status again changes nothing.
        /// </summary>
        public void SetStatus(Status newStatus)
        {
            Status previous = status;
            if (previous == newStatus)
                return;
            status = newStatus;
            foreach (var handler in handlers.ToArray())
                handler.OnTrackableStateChanged(previous, newStatus);
        }
    }
}
