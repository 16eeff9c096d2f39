/*
 * Steers the attached ParticleSystem's particles the same way as H_Seagulls, with headings set on
 * the first frame with particles. Each frame they turn 45 degrees per second, with every third
 * particle turning the other way. This version uses a cosine-based z velocity and also rotates
 * each particle with its heading.
 */
using System;
using UnityEngine;

public class H_Seagulls2 : MonoBehaviour
{
	ParticleSystem MyPFX;
	float[] Rot = new float[10];
	private void Start ()
	{
		MyPFX = GetComponent<ParticleSystem>();

		
	}


	bool SetupadRotStart = false;
	private void Update ()
	{
		ParticleSystem.Particle[] m_Particles = new ParticleSystem.Particle[MyPFX.particleCount+1];
		int i = 0;
		int TotalParticles = MyPFX.GetParticles(m_Particles);
		if (!SetupadRotStart && TotalParticles > 0)
		{
			SetupadRotStart = true;
			for (; i < TotalParticles; i++)
			{
				if (i % 3 == 0) Rot[i] = H_math.GetAngle2D(m_Particles[i].position.x, m_Particles[i].position.y, 0, 0)/H_math.PI * 180 - UnityEngine.Random.Range(80f, 100f);
				else Rot[i] = H_math.GetAngle2D(m_Particles[i].position.x, m_Particles[i].position.y, 0, 0)/H_math.PI * 180 + UnityEngine.Random.Range(80f, 100f);
			}
		}
		while (i < TotalParticles)
		{
			if (i % 3 == 0) { Rot[i] -= 45 * Time.deltaTime; if (Rot[i] < 0) Rot[i] += 360; }
			else { Rot[i] += 45 * Time.deltaTime; if (Rot[i] > 360) Rot[i] -= 360; }
			m_Particles[i].velocity = new Vector3(H_math.GRADsin(Rot[i])*0.3f, H_math.GRADcos(Rot[i])*0.3f, H_math.GRADcos(Rot[i])*0.07f);
			// The particle's rotation is the negated heading minus 90. For example, a heading of
			// 30 gives a rotation of -120.
			m_Particles[i].rotation = -Rot[i] - 90;

			i++;
		}
		MyPFX.SetParticles(m_Particles, TotalParticles);

	}
}
