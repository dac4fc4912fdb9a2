// Stand-in for the Miyagi GUI library (not the real library): answer of a dialog (the game reads an accepting answer as Ok and as Yes).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Miyagi.Controls;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Core;

public enum DialogResult { None, Ok, Cancel, No, Abort, Retry, Ignore, OK = Ok, Yes = Ok }
