/// <summary>
/// Where a toast shows: bottom (the default), top or centre.
/// </summary>
public enum ToastGravity {
	ToastGravityBottom,
	ToastGravityTop,
	ToastGravityCenter
}
