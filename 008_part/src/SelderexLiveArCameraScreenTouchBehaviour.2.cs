using LorlaRo.Common;
using LorlaRo.Core;
using LorlaRo.Core.XR;
using UnityEngine;
