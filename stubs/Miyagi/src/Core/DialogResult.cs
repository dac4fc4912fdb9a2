// Stand-in for the Miyagi GUI library (not the real library): answer of a dialog.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Miyagi.Controls;
using Miyagi.Collections;
using Miyagi.Events;

namespace Miyagi.Core;

public enum DialogResult { None, Ok, Cancel, Yes, No, Abort, Retry, Ignore, OK = Ok }
