public enum CameraState
{
    Steady,
    LookAt,
    MoveTowards
}
