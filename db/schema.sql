-- Back offices of the Belrevex fund: Saturno (health plan) and Tethys (loans).
CREATE SCHEMA saturno;
CREATE SCHEMA tethys;

CREATE TABLE saturno.unidade (
    codigo char(2) PRIMARY KEY,
    nome   varchar(40) NOT NULL
);

CREATE TABLE saturno.cidade (
    codigo integer PRIMARY KEY,
    nome   varchar(60) NOT NULL,
    uf     char(2) NOT NULL REFERENCES saturno.unidade
);

CREATE TABLE saturno.lotacao (
    codigo varchar(10) PRIMARY KEY,
    nome   varchar(80) NOT NULL
);

CREATE TABLE saturno.associado (
    matricula       varchar(20) PRIMARY KEY,
    cpf             char(11) NOT NULL,
    data_nascimento date NOT NULL,
    nome            varchar(100) NOT NULL,
    cod_uregi       varchar(10) REFERENCES saturno.lotacao
);

CREATE TABLE saturno.endereco (
    seq              serial PRIMARY KEY,
    matricula        varchar(20) NOT NULL REFERENCES saturno.associado,
    logradouro       varchar(100) NOT NULL,
    num_logradouro   varchar(10),
    compl_logradouro varchar(50),
    bairro           varchar(60),
    cod_cidade       integer REFERENCES saturno.cidade,
    cep              varchar(9),
    ponto_referencia varchar(100)
);

CREATE TABLE saturno.telefone (
    matricula varchar(20) NOT NULL REFERENCES saturno.associado,
    tipo      char(1) NOT NULL,
    ddd       varchar(3) NOT NULL,
    numero    varchar(12) NOT NULL,
    PRIMARY KEY (matricula, ddd, numero)
);

CREATE TABLE saturno.email (
    matricula varchar(20) NOT NULL REFERENCES saturno.associado,
    email     varchar(100) NOT NULL,
    PRIMARY KEY (matricula, email)
);

CREATE TABLE tethys.fundo (
    codigo integer PRIMARY KEY,
    nome   varchar(60) NOT NULL
);

CREATE TABLE tethys.associado (
    matricula          varchar(20) PRIMARY KEY,
    cpf                char(11) NOT NULL,
    data_nascimento    date NOT NULL,
    nome               varchar(100) NOT NULL,
    salario            numeric(12,2) NOT NULL,
    simular_emprestimo boolean NOT NULL DEFAULT false
);

CREATE TABLE tethys.associado_fundo (
    matricula varchar(20) NOT NULL REFERENCES tethys.associado,
    fundo     integer NOT NULL REFERENCES tethys.fundo,
    PRIMARY KEY (matricula, fundo)
);
