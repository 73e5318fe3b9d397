// Stand-in for Visual Studio's code model (EnvDTE, EnvDTE80): a file's namespaces, types and members,
// parsed with the C# compiler's syntax API, each with a dotted full name and its first and last line.
namespace EnvDTE
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    public class FileCodeModel
    {
        public CodeElements CodeElements { get; protected set; }
    }

    public class CodeElements : ReadOnlyCollection<CodeElement>
    {
        internal CodeElements(IList<CodeElement> elements) : base(elements)
        {
        }
    }

    public class CodeElement
    {
        public string FullName { get; internal set; }

        public CodeElements Children { get; internal set; }

        public TextPoint StartPoint { get; internal set; }

        public TextPoint EndPoint { get; internal set; }

        public ProjectItem ProjectItem { get; internal set; }
    }
}

namespace EnvDTE80
{
    using System.Collections.Generic;
    using System.Linq;
    using EnvDTE;
    using Microsoft.CodeAnalysis;
    using Microsoft.CodeAnalysis.CSharp;
    using Microsoft.CodeAnalysis.CSharp.Syntax;

    public class FileCodeModel2 : FileCodeModel
    {
        internal FileCodeModel2(ProjectItem item, string text)
        {
            SyntaxNode root = CSharpSyntaxTree.ParseText(text).GetRoot();
            // Only the file's namespace and type members become elements; Visual Studio's code
            // model also lists its using directives and assembly attributes as code elements.
            this.CodeElements = Elements(item, ((CompilationUnitSyntax)root).Members, null);
        }

        private static CodeElements Elements(ProjectItem item, IEnumerable<MemberDeclarationSyntax> members, string parent)
        {
            var elements = new List<CodeElement>();
            foreach (MemberDeclarationSyntax member in members)
            {
                IEnumerable<MemberDeclarationSyntax> children = Enumerable.Empty<MemberDeclarationSyntax>();
                IEnumerable<string> names;
                if (member is BaseNamespaceDeclarationSyntax)
                {
                    names = new[] { ((BaseNamespaceDeclarationSyntax)member).Name.ToString() };
                    children = ((BaseNamespaceDeclarationSyntax)member).Members;
                }
                else if (member is TypeDeclarationSyntax)
                {
                    names = new[] { ((TypeDeclarationSyntax)member).Identifier.Text };
                    children = ((TypeDeclarationSyntax)member).Members;
                }
                else if (member is BaseFieldDeclarationSyntax)
                {
                    names = ((BaseFieldDeclarationSyntax)member).Declaration.Variables.Select(v => v.Identifier.Text);
                }
                else
                {
                    // An enum reaches this branch, so it gets its name but no children; Visual
                    // Studio's code model lists an enum's members as its children.
                    SyntaxToken identifier = member.ChildTokens().FirstOrDefault(t => t.IsKind(SyntaxKind.IdentifierToken) || t.IsKind(SyntaxKind.ThisKeyword));
                    names = new[] { identifier.Text };
                }

                FileLinePositionSpan lines = member.GetLocation().GetLineSpan();
                foreach (string name in names)
                {
                    string fullName = parent == null ? name : parent + "." + name;
                    elements.Add(new CodeElement
                    {
                        FullName = fullName,
                        Children = Elements(item, children, fullName),
                        StartPoint = new TextPoint { Line = lines.StartLinePosition.Line + 1 },
                        EndPoint = new TextPoint { Line = lines.EndLinePosition.Line + 1 },
                        ProjectItem = item,
                    });
                }
            }

            return new CodeElements(elements);
        }
    }
}
