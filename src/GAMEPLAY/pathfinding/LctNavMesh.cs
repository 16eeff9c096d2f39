/*
 * Wraps a native pathfinding plugin for the XZ plane. Polygons are streamed point by point into
 * the plugin, built into a mesh, and paths are read back point by point. World x and z map to the
 * plugin's 2D x and y, and results come back with y set to 0. Contours are appended and closed
 * before createMesh is called, and GetPath reads the plugin's last path right after getPath
 * succeeds.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.InteropServices;

public class LctNavMesh{
    [DllImport("RenderingPlugin")]
    private extern static void AppendPoint(float x, float y);
    [DllImport("RenderingPlugin")]
    private extern static void EndPoligon();
    [DllImport("RenderingPlugin")]
    private extern static int createMesh();
    [DllImport("RenderingPlugin")]
    private extern static bool getPath(int mesh, float x1, float y1, float x2, float y2, float radius, float angles, float extClear, bool bezier);
    [DllImport("RenderingPlugin")]
    private extern static float getPathPointX(int i);
    [DllImport("RenderingPlugin")]
    private extern static float getPathPointY(int i);
    [DllImport("RenderingPlugin")]
    private extern static tmpPPoint getPathPoint(int i);
    [DllImport("RenderingPlugin")]
    private extern static int getPathLength();
    [DllImport("RenderingPlugin")]
    private extern static void cleanUp();

    [DllImport("RenderingPlugin")]
    private extern static int getMeshLength();
    [DllImport("RenderingPlugin")]
    private extern static float getMeshPointX(int i);
    [DllImport("RenderingPlugin")]
    private extern static float getMeshPointY(int i);
    [DllImport("RenderingPlugin")]
    private extern static void getMeshEdges(int mesh);
    [DllImport("RenderingPlugin")]
    private extern static bool inPoligon(int mesh, float start_x, float start_y, float x, float y);

    /// <summary>
    /// Native mesh handles returned by createMesh, in the order they were created.
    /// </summary>
    List<int> meshes;
    public Vector3[] mesh;
    /// <summary>
    /// Fallback origin for the one-point isInPoligon overload. It starts at Vector3.zero until
    /// SetAlwaysReachablePoint changes it.
    /// </summary>
    Vector3 startPoint;

    public LctNavMesh(){
        meshes = new List<int>();
        startPoint = Vector3.zero;
    }

    /// <summary>
    /// Sends the rectangle's four corners as one polygon, using the same append and end sequence
    /// that CreateMesh uses for each contour.
    /// </summary>
    public void createDomain(Rect domain){
        AppendPoint(domain.position.x, domain.position.y);
        AppendPoint(domain.position.x, domain.position.y + domain.height);
        AppendPoint(domain.position.x + domain.width, domain.position.y + domain.height);
        AppendPoint(domain.position.x + domain.width, domain.position.y);
        EndPoligon();
    }

    /// <summary>
    /// Each contour becomes one polygon of x and z pairs. After building the mesh, the edge points
    /// reported by the plugin are copied into the public mesh array at y 0. The return value is the
    /// new handle's index in meshes.
    /// </summary>
    public int CreateMesh(List<List<Vector3>> contours){
        foreach (List<Vector3> contour in contours){
            foreach (Vector3 val in contour){
                AppendPoint(val.x, val.z);
            }

            EndPoligon();
        }

        meshes.Add(createMesh());

        getMeshEdges(0);
        List<Vector3> tmp = new List<Vector3>();
        int size = getMeshLength();
        for (int j = 0; j < size; j++)
        {
            Vector3 val = new Vector3(getMeshPointX(j), 0, getMeshPointY(j));
            tmp.Add(val);
        }
        mesh = tmp.ToArray();
        tmp = null;
        return meshes.Count - 1;
    }

    public void CleanUp(){
        cleanUp();
    }

    /// <summary>
    /// On success, builds an LctPath with one entry per plugin point, holding its position and
    /// bezier flag. The clearance passed to the plugin is fixed at 0.5.
    /// </summary>
    public LctPath GetPath(int mesh, float x1, float y1, float x2, float y2, float radius, float angles, bool bezier = false){
        if (getPath(mesh, x1, y1, x2, y2, radius, angles, 0.5f, false)){
            int size = getPathLength();
            LctPath path = new LctPath(size);
            for (int i = 0; i < size; ++i){
                tmpPPoint p = getPathPoint(i);
                path[i] = new Vector3(p.x, 0, p.y);
                path.Bezier(i, p.bezier);
            }
            return path;
        }else{
            // Failure returns an empty path of length 0 rather than null.
            return new LctPath(0);
        }
    }

    public bool isInPoligon(int meshID, Vector3 begin, Vector3 end){
        return inPoligon(meshID, begin.x, begin.z, end.x, end.z);
    }

    public bool isInPoligon(int meshID, Vector3 end){
        return inPoligon(meshID, startPoint.x, startPoint.z, end.x, end.z);
    }

    public Vector3 GetStartPoint(){
        return startPoint;
    }

    public void SetAlwaysReachablePoint(Vector3 point){
        startPoint = point;
    }

    /// <summary>
    /// Takes points as consecutive pairs, each pair one debug line. Each point is scaled and
    /// shifted, with y flattened to 0: for example, (100, 0, 50) is drawn at (0.97, 0, 0.48).
    /// </summary>
    public static void DrawEdges(ICollection<Vector3> points){
        Color color = Color.white;
        Vector3 p1;
        Vector3 p2;

        Vector3 scale = new Vector3(0.0318f, 0f, 0.031f);
        Vector3 shift = new Vector3(-2.21f, 0, -1.07f);

        IEnumerator<Vector3> iter = points.GetEnumerator();
        while (iter.MoveNext()){
            p1 = Vector3.Scale(iter.Current, scale) + shift;
            iter.MoveNext();
            p2 = Vector3.Scale(iter.Current, scale) + shift;
            Debug.DrawLine(p1, p2, color);
        }
    }
}

/// <summary>
/// One path point: a position plus the integer bezier flag copied from the plugin.
/// </summary>
public struct PPoint{
    public Vector3 p;
    public int isBezier;

    public PPoint(Vector3 p, int b){
        this.p = p;
        this.isBezier = b;
    }
}

public class LctPath{
    private PPoint[] path;

    public LctPath(int size){
        path = new PPoint[size];
    }

    public Vector3 this[int i]{
        get => path[i].p;
        set => path[i].p = value;
    }

    /// <summary>
    /// Unlike the indexer, this returns null instead of throwing for an index out of range.
    /// </summary>
    public PPoint? get(int i){
        if(i >= 0 && i < path.Length) {
            return path[i];
        } else {
            return null;
        }
    }

    public int Length{
        get{
            if (path != null){
                return path.Length;
            }else{
                return 0;
            }
        }
    }

    public int isBezier(int i){
        return path[i].isBezier;
    }

    public void Bezier(int i, int b){
        path[i].isBezier = b;
    }

    /// <summary>
    /// Copies positions and flags to the same indices in dest, so dest must be at least as long as
    /// this path.
    /// </summary>
    public void CopyTo(LctPath dest){
        int i = 0;
        foreach (PPoint p in path){
            dest[i] = p.p;
            dest.Bezier(i, p.isBezier);
            i++;
        }
    }
}
