namespace GARRETRA.MiniGame.PilihMakan2 {
/// <summary>
/// Whether a food is being dragged; only one may be at a time.
/// </summary>
public enum DragState {
    Idle,
    Drag
}
}
