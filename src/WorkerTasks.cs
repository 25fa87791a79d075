using Common.Utils;
using GoapBrain;
using UnityEngine;

namespace Game {
}
