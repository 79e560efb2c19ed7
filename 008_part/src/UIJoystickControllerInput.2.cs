using LorlaRo.Common;
using LorlaRo.Core.XR;
using UnityEngine;
