/*
 * Static math helpers for angles, distances and smoothing toward a target. A 360-entry sine table,
 * filled by the Awake of an H_math component, backs the RADsin, RADcos, GRADsin and GRADcos
 * lookups at whole-degree precision; before that Awake has run they return 0. The Flow methods
 * move a value part of the way toward a weighted target each frame. The Fade methods move at a
 * constant rate and clamp at the target. The angular methods first unwrap angles so the motion
 * takes the shorter way around. Time comes from Time.deltaTime, from the guarded unscaled delta,
 * or from H_Core.TF for the TF variants.
 */
using UnityEngine;

public class H_math : MonoBehaviour {
	static float[] sincostable = new float[360];
	
	public static float PI2 = Mathf.PI*2;
	public static float PI = Mathf.PI;
	public static float PI05 = Mathf.PI/2;
	public static Quaternion ZeroAngle = Quaternion.Euler(0,0,0);
	
    private static float UnscaledDeltaTime
    {
        get
        {
            // An unscaled frame longer than one second, as after a stall, falls back to the scaled
            // delta so that smoothing does not jump.
            if (Time.unscaledDeltaTime > 1) return Time.deltaTime;
            return Time.unscaledDeltaTime;
        }
    }
	
	public static Vector3 WorldToScreenPos(Vector3 coord)
	{
		Vector3 v = H_camera.CurCamera.GetComponent<Camera>().WorldToScreenPoint(coord);
		v.x/=Screen.width;//возможно надо без этого, зависит от положения камеры,но я не уверен что правильно понял о чём речь
		v.y/=Screen.height;//возможно надо без этого, зависит от положения камеры,но я не уверен что правильно понял о чём речь
		// After dividing by the screen size and subtracting 0.5, the screen centre maps to (0,0)
		// and on-screen points fall in -0.5..0.5; z remains the depth from the camera.
		v.x-=0.5f;
		v.y-=0.5f;
		return v;
	}

    public static bool In(int item, params int[] items)
    {
        // An empty list returns false.
        foreach (int it in items) if (item == it) return true;
        return false;
    }

	//не учитает тайм фактор
	public static float GetAngle2D(float fromx, float fromy, float tox, float toy)
	{
		float deltax = (fromx-tox);
		float deltay = (fromy-toy);
		// The arguments are from minus to, so the result is the direction from the target back to
		// the origin, measured from the +y axis because x is passed first to Atan2.
		return Mathf.Atan2(deltax,deltay);
	}
	
	public static void Limit(ref float Value, float min, float max)
	{
		// The min check comes first, so if min exceeds max a low value ends at min.
		if (Value < min) Value = min;
		else if (Value > max) Value = max;
	}
	
	public static float RADsin(float corner)
	{
		// Radians are turned into whole degrees by truncation toward zero and wrapped into 0..359;
		// for example -PI/2 gives -90, then 270, then sine -1.
		int a = (int)(corner/Mathf.PI*180);

		a%=360;
		if (a<0) a+=360;

		return sincostable[a];
	}
	public static float RADcos(float corner)
	{
		// Cosine is read as the sine 90 degrees ahead; for example corner PI gives 270, so the
		// result is -1.
		int a = (int)(corner/Mathf.PI*180+90);

		a%=360;
		if (a<0) a+=360;

		return sincostable[a];
	}
	//cos пока бесполезна. Зато дополнит аналогичный метод RADcos
	public static float GRADsin(float corner)
	{
		int a = (int)corner;

		a%=360;
		if (a<0) a+=360;

		return sincostable[a];
	}
	public static float GRADcos(float corner)
	{
		int a = (int)(corner+90);

		a%=360;
		if (a<0) a+=360;

		return sincostable[a];
	}

    public static float FindDistance3D(Vector3 p1, Vector3 p2)
    {
        return Vector3.Distance(p1,p2);
    }

    public static float FindDistance2D(Vector2 p1, Vector2 p2)
    {
        return Vector2.Distance(p1, p2);
    }

        //быстрый ф-я, возвращающая не в сантиметрах, а в квадратных сантиметрах(то-есть не возвращет итоговый Sqrt)
    public static float FindDistance3D_opt(Vector3 p1, Vector3 p2)
    {
        // Returns the squared distance; compare it against squared thresholds, for example 25 for
        // a range of 5.
        float dx = p2.x - p1.x; dx *= dx;
        float dy = p2.y - p1.y; dy *= dy;
        float dz = p2.z - p1.z; dz *= dz;
        return dx + dy + dz;
    }

    //быстрый ф-я, возвращающая не в сантиметрах, а в квадратных сантиметрах(то-есть не возвращет итоговый Sqrt)
    public static float FindDistance2D_opt(Vector2 p1, Vector2 p2)
    {
        float dx = p2.x - p1.x; dx *= dx;
        float dy = p2.y - p1.y; dy *= dy;
        return dx + dy;
    }
    
    //вращение точки(сверение её региона по локальной оси)
	public static void RotPointInLocalSpace_optSinCos(ref float localX, ref float localY, float rot)
	{
        float sinn = RADsin(rot);
        float coss = RADcos(rot);
        float x = localX;
        float y = localY;
        // The point turns by -rot in standard axes; with rot of PI/2, (1,0) becomes (0,-1).
        localX = x * coss + y * sinn;
        localY = y * coss - x * sinn;
	}
	
	public static void RotPointInLocalSpace(ref float localX, ref float localY, float rot)
	{
        // Same rotation as the table version but with exact Mathf trigonometry, so there is no
        // whole-degree rounding.
        float sinn = Mathf.Sin(rot);
        float coss = Mathf.Cos(rot);
        float x = localX;
        float y = localY;
        localX = x * coss + y * sinn;
        localY = y * coss - x * sinn;
	}
	
	public static void AngularFlow_RAD(ref float who, float to, int mul, int div)
	{
		while (to<PI2)to+=PI2;
		while (who>PI2) who -= PI2;
		while (to-who>PI)who+=PI2;
		Flow(ref who, to,  mul, div);
	}
	public static void AngularFlow_GRAD(ref float who, float to, int mul, int div, bool isUnscaledTime = false)
	{
		while (to<360)to+=360;
		while (who>360) who -= 360;
		while (to-who>180)who+=360;
        Flow(ref who, to, mul, div, isUnscaledTime);
	}
	public static void AngularFlow_GRAD(ref float who, float to, float speed, bool isUnscaledTime = false)
	{
		while (to<360)to+=360;
		while (who>360) who -= 360;
		while (to-who>180)who+=360;
        Flow(ref who, to, speed, isUnscaledTime);
	}
	public static void AngularFlow_GRAD_TF(ref float who, float to, int mul, int div)
	{
		while (to<360)to+=360;
		while (who>360) who -= 360;
		while (to-who>180)who+=360;
		FlowTF(ref who, to,  mul, div);
	}
	
    public static float AngularInterpol_RAD_noTimeFactor(float who, float to, float noTimeFactor)
    {
        float Step = 0;
        while (who < 0) who += PI2;
        while (who >= PI2) who -= PI2;

        while (to < 0) to += PI2;
        while (to >= PI2) to -= PI2;

        // Both angles are normalised to 0..2PI. Of the direct gap, the gap across zero forward and
        // the gap across zero backward, the first below PI gives the direction of a fixed step.
        float plus = to - who;//крутимся по часовой
        float plus2 = (to + PI2) - who;//крутимся по часовой через ноль
        float plus3 = (to - PI2) - who;//крутимся по против часовой через ноль

        if (Mathf.Abs(plus) < PI)
        {
            if (plus < 0)
            {
                // Returns 0 both when the gap is within one step and when no gap is below PI,
                // which is the case of exactly half a turn.
                if ((plus + noTimeFactor) < 0) Step = -noTimeFactor;
                else Step = 0;
            }
            else if ((plus - noTimeFactor) > 0) Step = noTimeFactor;
            else Step = 0;
        }
        else if (Mathf.Abs(plus2) < PI)
        {
            if (plus2 < 0)
            {
                if ((plus2 + noTimeFactor) < 0) Step = -noTimeFactor;
                else Step = 0;
            }
            else if ((plus2 - noTimeFactor) > 0) Step = noTimeFactor;
            else Step = 0;
        }
        else if (Mathf.Abs(plus3) < PI)
        {
            if (plus3 < 0)
            {
                if ((plus3 + noTimeFactor) < 0) Step = -noTimeFactor;
                else Step = 0;
            }
            else if ((plus3 - noTimeFactor) > 0) Step = noTimeFactor;
            else Step = 0;
        }

        return Step;
    }


    public static void AngularInterpol_RAD(ref float who, float to, float stepAutoTF, bool isUnscaledTime = false)
    {
        float timeFactor = isUnscaledTime ? UnscaledDeltaTime : Time.deltaTime;

        // The speed is in radians per second and becomes this frame's step here.
        stepAutoTF *= timeFactor;

        float Step = 0;
        while(who<0)who+=PI2;
        while (who >= PI2) who -= PI2;

        while (to < 0) to += PI2;
        while (to >= PI2) to -= PI2;

        float plus = to - who;//крутимся по часовой
		float plus2 = (to + PI2) -who;//крутимся по часовой через ноль
		// For example who 6.0 and to 0.2 give a direct gap of -5.8 and a gap of about 0.48 across
		// zero, so the angle steps forward past 2PI.
		float plus3 = (to - PI2) -who;//крутимся по против часовой через ноль
		
		if(Mathf.Abs(plus)<PI)
		{
            if (plus < 0) { if ((plus + stepAutoTF) < 0) Step = -stepAutoTF; else Step = 0; }
            else { if ((plus - stepAutoTF) > 0) Step = stepAutoTF; else Step = 0; }
		}
		else if(Mathf.Abs(plus2)<PI)
		{
            if (plus2 < 0) { if ((plus2 + stepAutoTF) < 0) Step = -stepAutoTF; else Step = 0; }
            else { if ((plus2 - stepAutoTF) > 0) Step = stepAutoTF; else Step = 0; }
		}
		else if(Mathf.Abs(plus3)<PI)
		{
            if (plus3 < 0) { if ((plus3 + stepAutoTF) < 0) Step = -stepAutoTF; else Step = 0; }
            else { if ((plus3 - stepAutoTF) > 0) Step = stepAutoTF; else Step = 0; }
		}

		//если мы на пределе
		if (Step == 0)who = to;
		else who += Step;
    }
	
	public static void Flow(ref float who, float to, float mul, float div, bool isUnscaledTime = false)
	{
        float timeFactor = isUnscaledTime ? UnscaledDeltaTime : Time.deltaTime;
		// Each frame closes part of the gap toward (who*mul+to)/div; for example who 0, to 10, mul
		// 9, div 10 and delta 0.02 move who to 0.2. The value settles where who*(div-mul) equals
		// to, which equals to only when div is mul+1.
		who+=((who*mul+to)/div-who)*timeFactor*10;
	}
    
	public static void Flow(ref float who, float to, float speed = 10, bool isUnscaledTime = false)
    {
        float timeFactor = isUnscaledTime ? UnscaledDeltaTime : Time.deltaTime;
		// (who+to)/2 minus who is half the gap; with speed 10 at 0.02 s a frame this closes 10% of
		// the gap.
		who+=((who+to)/2-who)*timeFactor*speed;
	}

    public static void FlowTF(ref float who, float to, int mul, int div)
	{
		// Same as Flow, but scaled by H_Core.TF instead of frame time.
		who+=((who*mul+to)/div-who)*H_Core.TF*10;
	}

    public static void Flow(ref Vector3 who, Vector3 to, int mul, int div, bool isUnscaledTime = false)
    {
        float fast = (isUnscaledTime ? UnscaledDeltaTime : Time.deltaTime) * 10;

        who.x += ((who.x * mul + to.x) / div - who.x) * fast;
        who.y += ((who.y * mul + to.y) / div - who.y) * fast;
        who.z += ((who.z * mul + to.z) / div - who.z) * fast;
    }

    public static void Flow(ref Vector2 who, Vector2 to, int mul, int div, bool isUnscaledTime = false)
    {
        float fast = (isUnscaledTime ? UnscaledDeltaTime : Time.deltaTime) * 10;

        who.x += ((who.x * mul + to.x) / div - who.x) * fast;
        who.y += ((who.y * mul + to.y) / div - who.y) * fast;
    }

    public static void FlowNoTimeFactor(ref float who, float to, int mul, int div)
    {
        // A single weighted average with no time scaling; for example mul 3, div 4, who 0 and to 8
        // give 2.
        who = (who * mul + to) / div;
    }

    public static void Fade(ref float who, float to, float StepAutoTF, bool isUnscaledTime = false)
    {
        float timeFactor = isUnscaledTime ? UnscaledDeltaTime : Time.deltaTime;

        if (who < to)
        {
            who += StepAutoTF * timeFactor;
            // The clamp stops the step from passing the target, and an equal value is left
            // unchanged.
            if (who > to) who = to;
        }
        else if (who > to)
        {
            who -= StepAutoTF * timeFactor;
            if (who < to) who = to;
        } 
    }
	
	public static void FadeTF(ref float who, float to, float StepIndependTF)
	{
		if(who<to)
		{
			// Same as Fade, but the step is multiplied by H_Core.TF.
			who+=StepIndependTF*H_Core.TF;

			if(who>to)who=to;
		}
		else if(who>to)
		{
			who-=StepIndependTF*H_Core.TF;

			if(who<to)who=to;
		}
	}

	void Awake(){
		// Entry i holds the sine of i degrees.
		for(int i =0; i<360;i++)
			sincostable[i] = Mathf.Sin(Mathf.Deg2Rad*i);
	}
}
