/*
 * Bit flags combined by OR, e.g. GlobalGroup | SecurityGroup = 0x80000002.
 */
namespace SYSATRO.ADToolBox {
  using System;

  [Flags]
  public enum GroupType : uint {
    UniversalGroup = 0x00000008,
    DomainLocalGroup = 0x00000004,
    GlobalGroup = 0x00000002,
    SecurityGroup = 0x80000000
  }
}
