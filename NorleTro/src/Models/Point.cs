/*
 * Holds point balances and movements in two shapes. Points has double totals and a list of amounts
 * to expire by month. PointsAccount has float totals and its transactions, and ResultPointsAccount
 * wraps it with a code and a message. TransactionsAccountEntity carries both the raw amounts and
 * dates and display-ready text and a color.
 */
using System;
using System.Collections.Generic;

namespace NorleTro.Models
{
    public class Points
    {
        public DateTime FechaActualizacion { get; set; }
        public double Emitidos { get; set; }
        public double Redimidos { get; set; }
        public double Vencidos { get; set; }
        public double Reservados { get; set; }
        public double Saldo { get; set; }
        public double TotalPuntosPorFactura { get; set; }
        public double TotalPuntosPorMisiones { get; set; }
        public List<PointsToExpire> PointsExpire { get; set; }
    }

    public class PointsAccount
    {
        public int IdAccount { get; set; }
        /// <summary>
        /// A float holds about seven significant digits, so whole balances above 16,777,216 can't
        /// all be stored exactly. Points uses double for the same kinds of totals.
        /// </summary>
        public float BalancePoints { get; set; }
        public float IssuedPoints { get; set; }
        public float ReservedPoints { get; set; }
        public float RedeemedPoints { get; set; }
        public float OverduePoints { get; set; }
        public List<TransactionsAccountEntity> TransactionsAccounts { get; set; }
    }

    public class TransactionsAccountEntity
    {

        public int Index { get; set; }
        public int IdTransactions { get; set; }
        public DateTime RegistrationDate { get; set; }
        public int IdTransactionType { get; set; }
        public string TransactionType { get; set; }
        public int IDCausalType { get; set; }
        public string CausalType { get; set; }
        public string Detail { get; set; }
        public string DetailTitle { get; set; }
        public DateTime ExpirationDate { get; set; }
        public DateTime CutoffDate { get; set; }
        public float Points { get; set; }
        public float BalancePoints { get; set; }
        public float RedeemedPoints { get; set; }
        public float ReservedPoints { get; set; }
        public float OverduePoints { get; set; }
        public string state { get; set; }
        public string PointsDesc { get; set; }
        public string RegistrationDateDesc { get; set; }
        public Xamarin.Forms.Color ColorPoints { get; set; }
    }

    public class ResultPointsAccount
    {
        public int Code { get; set; }
        public string Message { get; set; }
        public PointsAccount Data { get; set; }
    }

    public class PointsToExpire
    {
        /// <summary>
        /// This is the only constructor and it takes all three values, so there is no parameterless
        /// constructor. Callers must supply the month text, a sequence number and the point amount.
        /// </summary>
        public PointsToExpire(string month, int consecutive, double points)
        {
            Month = month;
            Consecutive = consecutive;
            Points = points;
        }

        public string Month { get; set; }
        public int Consecutive { get; set; }
        public double Points { get; set; }
    }

    
    
}
