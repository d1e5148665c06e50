// TEMPORARY (SERVER_SPLIT.md; the lead deletes it when merging): helper A's operations not yet written, so that branch
// serverb compiles on its own.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;

namespace LordaliaServer
{
    public partial class LordaliaServer
    {
    }
}
