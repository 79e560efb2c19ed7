using LorlaRo.Common;
using LorlaRo.Core;
using UnityEngine;
