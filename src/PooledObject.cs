using InControl;

using UnityEngine;
using XInputDotNetPure;
