/*
 * Declares one enum of named kinds, with related names placed side by side, such as Login,
 * LoginBad and LoginOK, or Ping and Pong.
 */
namespace GalroTo

{

public enum POSType

{

    /// <summary>
    /// With no explicit values, members are numbered from 0 in order, so TokenInvalid is 0 and is
    /// also the default of an unset field; inserting or reordering members shifts every later
    /// number.
    /// </summary>
    TokenInvalid,

    POS_Ordenar,

    POS_TableOrdenar,

    Login,

    LoginBad,

    LoginOK,

    Logout,

    Alert,

    GetCategories,

    GetInventary,

    GetTables,

    GetTableOrder,

    CreateSell,

    CreateSellOK,

    GetItemScanner,

    GetFilterClient,

    SetNewClient,

    SetUpdateClient,

    Print,

    CreateOrden,

    CreateOrdenOK,

    TableUpdate,

    GetNotesPending,

    SetUpdateNote,

    GetNoteAbonos,

    SetNoteAbono,

    DeleteNoteAbono,

    SearchNote,

    PrintTable,

    GetMoreInventary,

    GetTable,

    LoginKDA,

    GetTicket,

    GetTickets,

    DoneTicket,

    NewTicket,

    ItemStatusTicket,

    TicketDelete,

    GetComandas,

    SetComanda,

    SetItemToSell,

    TableKDA,

    Ping,

    Pong,

    DoneSend

}

}
