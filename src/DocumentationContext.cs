/// <summary>
/// The context of a documentation generator; nothing sets or reads one yet, so it holds no members.
/// </summary>
internal class DocumentationContext
{
}
