using System;
using UnityEngine;
using Object = UnityEngine.Object;
