// Stand-in for Vuforia.ITrackableEventHandler: receives the tracking status changes of a TrackableBehaviour.
namespace Vuforia
{
    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }
}
