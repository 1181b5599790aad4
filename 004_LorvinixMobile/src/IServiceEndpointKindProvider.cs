/*
 * Supplies the current service endpoint kind as a string and signals when it changes.
 */
using System;

namespace Lorvinix.Mobile
{
  public interface IServiceEndpointKindProvider
  {
    event EventHandler KindChanged;

    string GetKind();
  }
}
