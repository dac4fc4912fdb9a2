// Stand-in for the Miyagi GUI library (not the real library): handler for items added to or removed from a collection.
using System;
using System.Collections;
using System.Collections.Generic;
using Miyagi.Controls;

namespace Miyagi.Collections;

public delegate void CollectionEventHandler<T>(BaseCollection<T> sender, T item);
