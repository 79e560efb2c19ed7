using LorlaRo.Common;
using UnityEngine;
