/*
 * Holds one build string as a compile-time constant.
 */
using System.CodeDom.Compiler;

static class _XceedVersionInfoCommon
{
  public const string Build = ".*";
}
