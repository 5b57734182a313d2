/*
 * Holds version and public key token strings as compile-time constants.
 */
using System;
using System.CodeDom.Compiler;

static class _XceedVersionInfo
{
  public const string BaseVersion = "2.0";
  public const string Version = "2.0.0.0";
  public const string PublicKeyToken = "ba83ff368b7563c6";
}
