/* Stand-in for the native library RenderingPlugin (global-map pathfinding used by LctNavMesh): polygons in, the shortest
   path around them out (visibility graph over the obstacles' corners pushed out by the radius), point-in-polygon. */
#include <math.h>
#include <stdlib.h>

typedef struct { float x, y; } Pt;
typedef struct { Pt *p; int n; } Poly;
typedef struct { float x, y; int bezier; } PathPoint; /* tmpPPoint */
typedef struct { Poly *polys; int count; } Mesh;      /* polys[0] is the domain, the rest are obstacles */

static Pt *cur; static int curN;
static Poly *pending; static int pendingN;
static Mesh *meshes; static int meshN;
static Pt *edges; static int edgeN;
static PathPoint *path; static int pathN;

void AppendPoint(float x, float y)
{
    cur = realloc(cur, (curN + 1) * sizeof(Pt));
    cur[curN++] = (Pt){ x, y };
}

void EndPoligon(void)
{
    pending = realloc(pending, (pendingN + 1) * sizeof(Poly));
    pending[pendingN++] = (Poly){ cur, curN };
    cur = NULL; curN = 0;
}

int createMesh(void)
{
    meshes = realloc(meshes, (meshN + 1) * sizeof(Mesh));
    meshes[meshN] = (Mesh){ pending, pendingN };
    pending = NULL; pendingN = 0;
    return meshN++;
}

void cleanUp(void)
{
    for (int m = 0; m < meshN; m++)
    {
        for (int i = 0; i < meshes[m].count; i++) free(meshes[m].polys[i].p);
        free(meshes[m].polys);
    }
    free(meshes); meshes = NULL; meshN = 0;
    free(cur); cur = NULL; curN = 0;
    for (int i = 0; i < pendingN; i++) free(pending[i].p);
    free(pending); pending = NULL; pendingN = 0;
    free(edges); edges = NULL; edgeN = 0;
    free(path); path = NULL; pathN = 0;
}

/* The mesh's polygon edges as pairs of points. */
void getMeshEdges(int mesh)
{
    edgeN = 0;
    if (mesh < 0 || mesh >= meshN) return;
    Mesh *m = &meshes[mesh];
    int total = 0;
    for (int i = 0; i < m->count; i++) total += 2 * m->polys[i].n;
    edges = realloc(edges, (total + 1) * sizeof(Pt));
    for (int i = 0; i < m->count; i++)
        for (int k = 0; k < m->polys[i].n; k++)
        {
            edges[edgeN++] = m->polys[i].p[k];
            edges[edgeN++] = m->polys[i].p[(k + 1) % m->polys[i].n];
        }
}

int getMeshLength(void) { return edgeN; }
float getMeshPointX(int i) { return edges[i].x; }
float getMeshPointY(int i) { return edges[i].y; }

static int inside(const Poly *poly, Pt a)
{
    int in = 0;
    for (int i = 0, j = poly->n - 1; i < poly->n; j = i++)
    {
        Pt p = poly->p[i], q = poly->p[j];
        if ((p.y > a.y) != (q.y > a.y) && a.x < (q.x - p.x) * (a.y - p.y) / (q.y - p.y) + p.x) in = !in;
    }
    return in;
}

/* Inside the domain and outside every obstacle. */
static int freePoint(const Mesh *m, Pt a)
{
    if (m->count == 0 || !inside(&m->polys[0], a)) return 0;
    for (int i = 1; i < m->count; i++)
        if (inside(&m->polys[i], a)) return 0;
    return 1;
}

static float cross(Pt o, Pt a, Pt b) { return (a.x - o.x) * (b.y - o.y) - (a.y - o.y) * (b.x - o.x); }

/* Segments a-b and c-d cross at a point inside both. */
static int crosses(Pt a, Pt b, Pt c, Pt d)
{
    float d1 = cross(c, d, a), d2 = cross(c, d, b), d3 = cross(a, b, c), d4 = cross(a, b, d);
    return ((d1 > 0 && d2 < 0) || (d1 < 0 && d2 > 0)) && ((d3 > 0 && d4 < 0) || (d3 < 0 && d4 > 0));
}

/* The straight way from a to b crosses no obstacle. */
static int visible(const Mesh *m, Pt a, Pt b)
{
    for (int i = 1; i < m->count; i++)
    {
        const Poly *poly = &m->polys[i];
        for (int k = 0; k < poly->n; k++)
            if (crosses(a, b, poly->p[k], poly->p[(k + 1) % poly->n])) return 0;
        for (int s = 1; s < 4; s++)
            if (inside(poly, (Pt){ a.x + (b.x - a.x) * s / 4, a.y + (b.y - a.y) * s / 4 })) return 0;
    }
    return 1;
}

/* Shortest way from a to b through the obstacles' outer corners, each pushed out by the radius; the path is kept. */
static int search(const Mesh *m, Pt a, Pt b, float radius)
{
    pathN = 0;
    if (!freePoint(m, a) || !freePoint(m, b)) return 0;
    int cap = 2;
    for (int i = 1; i < m->count; i++) cap += m->polys[i].n;
    Pt *node = malloc(cap * sizeof(Pt));
    int n = 0;
    node[n++] = a;
    node[n++] = b;
    for (int i = 1; i < m->count; i++)
    {
        const Poly *poly = &m->polys[i];
        float area = 0;
        for (int k = 0; k < poly->n; k++) area += cross((Pt){ 0, 0 }, poly->p[k], poly->p[(k + 1) % poly->n]);
        float turn = area > 0 ? 1.0f : -1.0f;
        for (int k = 0; k < poly->n; k++)
        {
            Pt prev = poly->p[(k + poly->n - 1) % poly->n], v = poly->p[k], next = poly->p[(k + 1) % poly->n];
            if (cross(prev, v, next) * turn <= 0) continue; /* an inner corner: a shortest way never bends there */
            float ex1 = v.x - prev.x, ey1 = v.y - prev.y, ex2 = next.x - v.x, ey2 = next.y - v.y;
            float l1 = hypotf(ex1, ey1), l2 = hypotf(ex2, ey2);
            if (l1 == 0 || l2 == 0) continue;
            float nx = (ey1 / l1 + ey2 / l2) * turn, ny = -(ex1 / l1 + ex2 / l2) * turn; /* outward */
            float ln = hypotf(nx, ny);
            if (ln == 0) continue;
            Pt out = { v.x + nx / ln * radius, v.y + ny / ln * radius };
            if (freePoint(m, out)) node[n++] = out;
        }
    }
    float *dist = malloc(n * sizeof(float));
    int *from = malloc(n * sizeof(int)), *done = calloc(n, sizeof(int));
    for (int i = 0; i < n; i++) { dist[i] = INFINITY; from[i] = -1; }
    dist[0] = 0;
    for (;;)
    {
        int u = -1;
        for (int i = 0; i < n; i++)
            if (!done[i] && dist[i] < INFINITY && (u < 0 || dist[i] < dist[u])) u = i;
        if (u < 0 || u == 1) break;
        done[u] = 1;
        for (int v = 0; v < n; v++)
        {
            if (done[v]) continue;
            float d = dist[u] + hypotf(node[v].x - node[u].x, node[v].y - node[u].y);
            if (d < dist[v] && visible(m, node[u], node[v])) { dist[v] = d; from[v] = u; }
        }
    }
    int found = dist[1] < INFINITY;
    if (found)
    {
        for (int v = 1; v >= 0; v = from[v]) pathN++;
        path = realloc(path, pathN * sizeof(PathPoint));
        int k = pathN;
        for (int v = 1; v >= 0; v = from[v]) path[--k] = (PathPoint){ node[v].x, node[v].y, 0 };
    }
    free(node); free(dist); free(from); free(done);
    return found;
}

/* The way's corners are not rounded: angles and bezier are not used, and extClear adds to the radius. */
int getPath(int mesh, float x1, float y1, float x2, float y2, float radius, float angles, float extClear, int bezier)
{
    (void)angles; (void)bezier;
    if (mesh < 0 || mesh >= meshN) { pathN = 0; return 0; }
    return search(&meshes[mesh], (Pt){ x1, y1 }, (Pt){ x2, y2 }, radius + extClear);
}

int getPathLength(void) { return pathN; }
PathPoint getPathPoint(int i) { return path[i]; }
float getPathPointX(int i) { return path[i].x; }
float getPathPointY(int i) { return path[i].y; }

/* The point (x, y) lies in the free water that is reachable from the start point. */
int inPoligon(int mesh, float start_x, float start_y, float x, float y)
{
    if (mesh < 0 || mesh >= meshN) return 0;
    PathPoint *kept = path; int keptN = pathN;
    path = NULL;
    int reachable = search(&meshes[mesh], (Pt){ start_x, start_y }, (Pt){ x, y }, 0.01f);
    free(path);
    path = kept; pathN = keptN;
    return reachable;
}
