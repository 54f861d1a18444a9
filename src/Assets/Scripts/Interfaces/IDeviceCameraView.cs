/// <summary>
/// Contract for a view that can be shown or hidden, and stopped.
/// </summary>
public interface IDeviceCameraView
{
	void Show(bool bShow);

	void Stop();
}
