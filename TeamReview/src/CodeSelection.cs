/*
 * Holds one selected region of source code (its text, file, project, namespace, class, member and
 * line span) as a mutable value type, so assigning or passing it copies every field and setting a
 * property on a copy leaves the original unchanged.
 */
using System.Diagnostics;

namespace TeamReview
{
  ///<summary>
  /// Struct CodeSelection
  ///</summary>
  public struct CodeSelection
  {
    #region Fields
    /// <summary>
    /// No constructor is declared, so a default instance has null for every string field and zero
    /// for both line numbers.
    /// </summary>
    private string _snippet;
    private string _codeFile;
    private string _codeMember;
    private string _codeProject;
    private int _startLine;
    private int _endLine;
    private string _codeNamespace;
    private string _codeClass;
    #endregion

    #region Properties

    public string Snippet
    {
      // DebuggerStepThrough makes the debugger step over these plain accessors instead of entering
      // them.
      [DebuggerStepThrough]
      get { return _snippet; }
      [DebuggerStepThrough]
      set { _snippet = value; }
    }

    public string CodeFile
    {
      [DebuggerStepThrough]
      get { return _codeFile; }
      [DebuggerStepThrough]
      set { _codeFile = value; }
    }

    public string CodeMember
    {
      [DebuggerStepThrough]
      get { return _codeMember; }
      [DebuggerStepThrough]
      set { _codeMember = value; }
    }

    public string CodeProject
    {
      [DebuggerStepThrough]
      get { return _codeProject; }
      [DebuggerStepThrough]
      set { _codeProject = value; }
    }

    /// <summary>
    /// Both line numbers are stored as given, and nothing checks that StartLine is at most EndLine
    /// or that either is positive.
    /// </summary>
    public int StartLine
    {
      [DebuggerStepThrough]
      get { return _startLine; }
      [DebuggerStepThrough]
      set { _startLine = value; }
    }

    public int EndLine
    {
      [DebuggerStepThrough]
      get { return _endLine; }
      [DebuggerStepThrough]
      set { _endLine = value; }
    }

    /// <summary>
    /// This property is backed by _codeNamespace, so its name differs from its field's.
    /// </summary>
    public string Namespace
    {
      [DebuggerStepThrough]
      get { return _codeNamespace; }
      [DebuggerStepThrough]
      set { _codeNamespace = value; }
    }

    public string CodeClass
    {
      [DebuggerStepThrough]
      get { return _codeClass; }
      [DebuggerStepThrough]
      set { _codeClass = value; }
    }
    #endregion
  }
}
