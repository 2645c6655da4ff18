/*
 * Flags for the side code runs on; Both equals Client plus Server, value 3.
 */
using System;

namespace SputnikGame.LEnums;

[Flags]
public enum USide
{
    None   = 0,
    Client = 1 << 0,
    Server = 1 << 1,
    Both   = Client | Server,
}
