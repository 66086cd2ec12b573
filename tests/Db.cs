using System.Configuration;
using System.Linq;
using Npgsql;

/// <summary>The site's database, from inside the site (web.config's connection string "TDS").</summary>
public static class Db
{
    // Seeded by db/schema.sql; every other table holds data that a test may leave behind.
    static readonly string[] Lookups = { "deductortype", "bank", "taxsection", "salarysection" };

    /// <summary>Empties the data tables and restarts their keys; the seeded lookups stay.</summary>
    public static void Reset()
    {
        string tables = string.Join(", ", Rows("SELECT tablename FROM pg_tables WHERE schemaname = 'public'")
            .Select(r => (string)r[0]).Where(t => !Lookups.Contains(t)));
        Execute("TRUNCATE " + tables + " RESTART IDENTITY CASCADE");
    }

    public static object Scalar(string sql)
    {
        return Rows(sql).Select(r => r[0]).FirstOrDefault();
    }

    /// <summary>The rows of a query, each as its column values.</summary>
    public static object[][] Rows(string sql)
    {
        using (var c = Open())
        using (var reader = new NpgsqlCommand(sql, c).ExecuteReader())
        {
            var rows = new System.Collections.Generic.List<object[]>();
            while (reader.Read())
            {
                var row = new object[reader.FieldCount];
                reader.GetValues(row);
                rows.Add(row);
            }
            return rows.ToArray();
        }
    }

    public static void Execute(string sql)
    {
        using (var c = Open())
            new NpgsqlCommand(sql, c).ExecuteNonQuery();
    }

    static NpgsqlConnection Open()
    {
        var c = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["TDS"].ConnectionString);
        c.Open();
        return c;
    }
}
