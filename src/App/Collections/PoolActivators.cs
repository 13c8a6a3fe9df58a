// The pools that ObjectPool<T> initializes on first use.
using System;
using Beltelio;
using Beltelio.Assets;
using Beltelio.Collections;

[assembly: PoolActivator(typeof(ReusableList<Action<Operation>>), typeof(ReusableList<Action<Operation>>.PoolActivator))]
[assembly: PoolActivator(typeof(LoadWorkItem), typeof(LoadWorkItem.PoolActivator))]
