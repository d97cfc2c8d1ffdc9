/*
 * Single-method contract requiring implementers to provide a parameterless Test.
 */
using UnityEngine;

public interface ITest
{
    void Test();
}
