/* Stand-in for rfft2d.dll, the random field generator RandomDia.cs calls as RFG_FFT() (cdecl, no
   arguments) in the folder of its input files. Reads KrigIndex.dat (conditioning index; realization
   NNN) and tmpNNN (output name; property count; dx; dy; nx; ny; per property: covariance type, X and
   Y correlation scales, seed, flag -1 for zero variance, ln mean, ln variance). Writes the output
   file: blocks of nx*ny lines, line k of block b holding properties 4b..4b+3 of cell k (x fastest),
   each exp(mean) where the flag is -1, else exp(mean + sqrt(variance) * g) with g a standard normal
   field from the seed, exponentially correlated over the scales (separable AR(1) on the cells).
   For conditioning index 1 it also writes ResidualVariance.dat: the simple kriging variance of ln Ksx
   at each element centre of KrigTmp.dat, given its measurement points. */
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

static double cor(double d, double s) { return s > 0 ? exp(-fabs(d) / s) : d == 0; }

void RFG_FFT(void)
{
    char name[256], tmp[16];
    int ki, real, np, nx, ny, i, j, k, p, n = 0;
    double dx, dy, xs0 = 0, ys0 = 0, var0 = 0;
    FILE *f = fopen("KrigIndex.dat", "r");
    fscanf(f, "%d%*[^\n]%d", &ki, &real);
    fclose(f);
    sprintf(tmp, "tmp%03d", real);
    f = fopen(tmp, "r");
    fscanf(f, "%255s %d %lf %lf %d %d", name, &np, &dx, &dy, &nx, &ny);
    int nc = nx * ny;
    double *v = malloc(sizeof(double) * np * nc), *g = malloc(sizeof(double) * nc);
    for (p = 0; p < np; p++)
    {
        int cs, seed, flag;
        double xs, ys, mean, var;
        fscanf(f, "%d %lf %lf %d %d %lf %lf", &cs, &xs, &ys, &seed, &flag, &mean, &var);
        if (p == 0) { xs0 = xs; ys0 = ys; var0 = flag == -1 ? 0 : var; }
        double rx = cor(dx, xs), ry = cor(dy, ys);
        st = (unsigned long long)seed;
        for (k = 0; k < nc; k++) g[k] = sqrt(-2 * log(unif())) * cos(6.283185307179586 * unif());
        for (j = 0; j < ny; j++)
            for (i = 1; i < nx; i++) g[j * nx + i] = rx * g[j * nx + i - 1] + sqrt(1 - rx * rx) * g[j * nx + i];
        for (j = 1; j < ny; j++)
            for (i = 0; i < nx; i++) g[j * nx + i] = ry * g[(j - 1) * nx + i] + sqrt(1 - ry * ry) * g[j * nx + i];
        for (k = 0; k < nc; k++) v[p * nc + k] = flag == -1 ? exp(mean) : exp(mean + sqrt(var) * g[k]);
    }
    fclose(f);
    f = fopen(name, "w");
    for (p = 0; p + 3 < np; p += 4)
        for (k = 0; k < nc; k++)
            fprintf(f, "%.7g %.7g %.7g %.7g\n", v[p * nc + k], v[(p + 1) * nc + k], v[(p + 2) * nc + k], v[(p + 3) * nc + k]);
    fclose(f);
    free(v);
    free(g);
    if (ki != 1) return;
    /* simple kriging variance var0 - c' K^-1 c, K = L L' (Cholesky) */
    f = fopen("KrigTmp.dat", "r");
    FILE *o = fopen("ResidualVariance.dat", "w");
    fscanf(f, "%d", &n);
    double *mx = malloc(sizeof(double) * (n + 1)), *my = malloc(sizeof(double) * (n + 1));
    double *L = malloc(sizeof(double) * (n * n + 1)), *w = malloc(sizeof(double) * (n + 1)), x, y, s;
    for (i = 0; i < n; i++)
    {
        fscanf(f, "%lf %lf", &mx[i], &my[i]);
        for (j = 0; j < 16; j++) fscanf(f, "%lf", &s);
    }
    for (i = 0; i < n; i++)
        for (j = 0; j <= i; j++)
        {
            s = var0 * cor(mx[i] - mx[j], xs0) * cor(my[i] - my[j], ys0) + (i == j) * 1e-10 * var0;
            for (k = 0; k < j; k++) s -= L[i * n + k] * L[j * n + k];
            L[i * n + j] = i == j ? sqrt(s) : s / L[j * n + j];
        }
    while (fscanf(f, "%lf %lf", &x, &y) == 2)
    {
        double r = var0;
        for (i = 0; i < n && var0 > 0; i++)
        {
            s = var0 * cor(x - mx[i], xs0) * cor(y - my[i], ys0);
            for (k = 0; k < i; k++) s -= L[i * n + k] * w[k];
            w[i] = s / L[i * n + i];
            r -= w[i] * w[i];
        }
        fprintf(o, "%.7g\n", r > 0 ? r : 0);
    }
    fclose(f);
    fclose(o);
    free(mx); free(my); free(L); free(w);
}
