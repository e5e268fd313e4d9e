/* Stand-in for rfft2d.dll, the random field generator RandomDia.cs calls as RFG_FFT() (cdecl, no
   arguments) in the folder of its input files. Reads KrigIndex.dat (conditioning index; realization
   NNN) and tmpNNN (output name; property count; dx; dy; nx; ny; per property: covariance type, X and
   Y correlation scales, seed, flag -1 for zero variance, ln mean, ln variance). Writes the output
   file: blocks of nx*ny lines, line k of block b holding properties 4b..4b+3 of cell k in fields of
   10 (x fastest, cell (i, j) centred at ((i + 1/2) dx, (j + 1/2) dy) as the element centres are),
   each exp of its ln value Y; then a line with the tracer's field of 10, blank (the program reads
   it on a triangular mesh). Correlation over the scales: type 9 (Bell-shaped)
   exp(-(x/sx)^2 - (y/sy)^2); type 6 (Exponential) exp(-|x|/sx - |y|/sy), and so type 5 (Telis),
   whose formula the program does not give. g is a standard normal field from the seed with that
   correlation (separable: each axis multiplied by the Cholesky factor of its cells' correlation).
     index 0 (unconditional): Y = mean + sqrt(variance) g.
     index 1 (conditional mean): Y = the simple kriging estimate from the measurements in KrigTmp.dat
       (count; per measurement X, Y (its element's centre) and its 16 plain property values; then
       every element centre), kriged as ln values about the ln mean with the property's covariance.
       Also writes ResidualVariance.dat: the simple kriging variance of ln Ksx at each element
       centre (each cell without KrigTmp.dat).
     index 2 (conditional realization): Y = the index 0 field plus the kriged difference between the
       ln measured values and that field at the measurements' cells.
   Without KrigTmp.dat or measurements index 1 gives exp(mean), index 2 the index 0 field; flag -1
   gives exp(mean). A measured value not above 0 is left out for its property. */
#include <stdio.h>
#include <stdlib.h>
#include <math.h>

static unsigned long long st;

static double unif(void) /* splitmix64, in (0, 1) */
{
    unsigned long long z = (st += 0x9E3779B97F4A7C15ULL);
    z = (z ^ z >> 30) * 0xBF58476D1CE4E5B9ULL;
    z = (z ^ z >> 27) * 0x94D049BB133111EBULL;
    return ((z ^ z >> 31) >> 11) * 0x1p-53 + 0x1p-54;
}

static double cor(double d, double s, int t) { return s > 0 ? exp(t == 9 ? -(d / s) * (d / s) : -fabs(d) / s) : d == 0; }

static void chol(double *a, int n) /* lower triangle of a = L, a = L L' */
{
    int i, j, k;
    for (i = 0; i < n; i++)
        for (j = 0; j <= i; j++)
        {
            double s = a[i * n + j];
            for (k = 0; k < j; k++) s -= a[i * n + k] * a[j * n + k];
            a[i * n + j] = i == j ? sqrt(s) : s / a[j * n + j];
        }
}

static double *axis(int n, double d, double s, int t) /* Cholesky factor of the correlation of n cells d apart */
{
    double *a = malloc(sizeof(double) * n * n);
    int i, j;
    for (i = 0; i < n; i++)
        for (j = 0; j <= i; j++) a[i * n + j] = cor((i - j) * d, s, t) + (i == j) * 1e-8;
    chol(a, n);
    return a;
}

void RFG_FFT(void)
{
    char name[256], tmp[16];
    int ki, real, np, nx, ny, i, j, k, m, p, n = 0, t0 = 6;
    double dx, dy, xs0 = 0, ys0 = 0, var0 = 0, x, y, s;
    FILE *f = fopen("KrigIndex.dat", "r"), *kf;
    fscanf(f, "%d%*[^\n]%d", &ki, &real);
    fclose(f);
    kf = ki ? fopen("KrigTmp.dat", "r") : NULL;
    if (kf && fscanf(kf, "%d", &n) != 1) n = 0;
    double *mx = malloc(sizeof(double) * (n + 1)), *my = malloc(sizeof(double) * (n + 1));
    double *mv = malloc(sizeof(double) * (16 * n + 1)), *L = malloc(sizeof(double) * (n * n + 1)), *w = malloc(sizeof(double) * (n + 1));
    int *mc = malloc(sizeof(int) * (n + 1)), *u = malloc(sizeof(int) * (n + 1));
    for (i = 0; i < n; i++)
    {
        fscanf(kf, "%lf %lf", &mx[i], &my[i]);
        for (j = 0; j < 16; j++) fscanf(kf, "%lf", &mv[i * 16 + j]);
    }
    sprintf(tmp, "tmp%03d", real);
    f = fopen(tmp, "r");
    fscanf(f, "%255s %d %lf %lf %d %d", name, &np, &dx, &dy, &nx, &ny);
    int nc = nx * ny;
    double *v = malloc(sizeof(double) * np * nc), *g = malloc(sizeof(double) * nc);
    for (i = 0; i < n; i++) /* the cell holding measurement i */
    {
        int ci = mx[i] / dx, cj = my[i] / dy;
        mc[i] = (cj < 0 ? 0 : cj >= ny ? ny - 1 : cj) * nx + (ci < 0 ? 0 : ci >= nx ? nx - 1 : ci);
    }
    for (p = 0; p < np; p++)
    {
        int cs, seed, flag;
        double xs, ys, mean, var;
        fscanf(f, "%d %lf %lf %d %d %lf %lf", &cs, &xs, &ys, &seed, &flag, &mean, &var);
        if (flag == -1) var = 0;
        if (p == 0) { xs0 = xs; ys0 = ys; var0 = var; t0 = cs; }
        double *lx = axis(nx, dx, xs, cs), *ly = axis(ny, dy, ys, cs);
        st = (unsigned long long)seed;
        for (k = 0; k < nc; k++) g[k] = sqrt(-2 * log(unif())) * cos(6.283185307179586 * unif());
        for (j = 0; j < ny; j++)
            for (i = nx - 1; i >= 0; i--)
            {
                for (s = 0, m = 0; m <= i; m++) s += lx[i * nx + m] * g[j * nx + m];
                g[j * nx + i] = s;
            }
        for (i = 0; i < nx; i++)
            for (j = ny - 1; j >= 0; j--)
            {
                for (s = 0, m = 0; m <= j; m++) s += ly[j * ny + m] * g[m * nx + i];
                g[j * nx + i] = s;
            }
        free(lx);
        free(ly);
        double *Y = v + p * nc;
        for (k = 0; k < nc; k++) Y[k] = mean + (ki == 1 ? 0 : sqrt(var) * g[k]);
        int nu = 0; /* the measurements kriged: w = K^-1 (ln value - Y at their cells), K = L L' */
        for (i = 0; i < n && p < 16 && var > 0; i++)
            if (mv[i * 16 + p] > 0) u[nu++] = i;
        for (i = 0; i < nu; i++)
            for (j = 0; j <= i; j++)
                L[i * nu + j] = cor(mx[u[i]] - mx[u[j]], xs, cs) * cor(my[u[i]] - my[u[j]], ys, cs) + (i == j) * 1e-10;
        chol(L, nu);
        for (i = 0; i < nu; i++)
        {
            for (s = log(mv[u[i] * 16 + p]) - Y[mc[u[i]]], k = 0; k < i; k++) s -= L[i * nu + k] * w[k];
            w[i] = s / L[i * nu + i];
        }
        for (i = nu - 1; i >= 0; i--)
        {
            for (s = w[i], k = i + 1; k < nu; k++) s -= L[k * nu + i] * w[k];
            w[i] = s / L[i * nu + i];
        }
        for (k = 0; k < nc; k++)
        {
            for (x = (k % nx + 0.5) * dx, y = (k / nx + 0.5) * dy, i = 0; i < nu; i++)
                Y[k] += cor(x - mx[u[i]], xs, cs) * cor(y - my[u[i]], ys, cs) * w[i];
            Y[k] = exp(Y[k]);
        }
    }
    fclose(f);
    f = fopen(name, "w");
    for (p = 0; p + 3 < np; p += 4)
        for (k = 0; k < nc; k++)
            fprintf(f, "%-10.7g %-10.7g %-10.7g %.7g\n", v[p * nc + k], v[(p + 1) * nc + k], v[(p + 2) * nc + k], v[(p + 3) * nc + k]);
    fprintf(f, "%10s\n", ""); /* the tracer field (property 17), blank: RandomDia asks for 16 */
    fclose(f);
    free(v);
    free(g);
    if (ki == 1)
    {
        /* simple kriging variance var0 - c' K^-1 c, K = L L' (Cholesky); var0 at every cell without KrigTmp.dat */
        FILE *o = fopen("ResidualVariance.dat", "w");
        for (k = 0; !kf && k < nc; k++) fprintf(o, "%.7g\n", var0);
        for (i = 0; i < n; i++)
            for (j = 0; j <= i; j++)
                L[i * n + j] = var0 * cor(mx[i] - mx[j], xs0, t0) * cor(my[i] - my[j], ys0, t0) + (i == j) * 1e-10 * var0;
        if (var0 > 0) chol(L, n);
        while (kf && fscanf(kf, "%lf %lf", &x, &y) == 2)
        {
            double r = var0;
            for (i = 0; i < n && var0 > 0; i++)
            {
                s = var0 * cor(x - mx[i], xs0, t0) * cor(y - my[i], ys0, t0);
                for (k = 0; k < i; k++) s -= L[i * n + k] * w[k];
                w[i] = s / L[i * n + i];
                r -= w[i] * w[i];
            }
            fprintf(o, "%.7g\n", r > 0 ? r : 0);
        }
        fclose(o);
    }
    if (kf) fclose(kf);
    free(mx); free(my); free(mv); free(L); free(w); free(mc); free(u);
}
