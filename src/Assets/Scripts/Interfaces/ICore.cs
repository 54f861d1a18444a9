/// <summary>
/// Contract for sending string directives and listing the directives in use.
/// </summary>
public interface ICore
{
	string[] GetListOfUsedDirectives();

	void SendDirective(string directive);
}
