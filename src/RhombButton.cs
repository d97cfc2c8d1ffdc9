using UnityEngine;
using UnityEngine.UI;
using System;
using ZALTANO;

public partial class RhombButton
{
}
