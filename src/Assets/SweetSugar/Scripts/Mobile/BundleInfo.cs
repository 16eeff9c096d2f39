using System;

// A shop bundle as set in the inspector. The billing service is not here: nothing is bought through it.
[Serializable]
public class BundleInfo
{
}
