using UnityEngine;

public interface IUnitTarget {
    void SetUnitTarget(Transform target);
}
