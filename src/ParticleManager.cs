/*
 * Looks up arrays of ParticleSystems by string key. Start copies the serialized list into a
 * dictionary, so a duplicate key throws there and an unknown key throws in GetParticle.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleManager : BehaviourSingleton<ParticleManager>
{
    [System.Serializable]
    public class KeyValuePairParticle {
        public string key;
        public ParticleSystem[] particleSet;
    }
    [SerializeField]
    private List<KeyValuePairParticle> particles;
    private Dictionary<string, KeyValuePairParticle> particleMap = new Dictionary<string, KeyValuePairParticle>();

    private void Start()
    {
        this.particles.ForEach((KeyValuePairParticle l) => {
            particleMap.Add(l.key, l);
        });
    }

    public ParticleSystem[] GetParticle(string keyname) {
        return this.particleMap[keyname].particleSet;
    }
}
