/// <summary>
/// GUI window opened and closed by callers, taking a write-only string parameter.
/// </summary>
public interface IGuiWindow
{
	void open();
	void close();
	string Param { set; }
}
